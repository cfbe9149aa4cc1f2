/*
 * Hosts a Lua script editor whose text is kept in step with the view model's ScriptText in both
 * directions. Each direction checks for equality first, so an update made by one side is not sent
 * back to it. The constructor sets up Lua lexing and registers four keyword groups. It also copies
 * those groups into a flat list that feeds autocomplete each time a character is typed. Every text
 * edit resizes the line-number margin and runs the view model's validate command when it can
 * execute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using GMap.NET.WindowsPresentation;
using ScintillaNet;
using IConfigurationTransport = ScoutConfig.Transport.Transport.IConfigurationTransport;
using LocalConnect = ScoutConfig.Transport.Transport.LocalConnect;
using ScoutAppServerConnect = ScoutConfig.Transport.Transport.ScoutAppServerConnect;

namespace ScoutConfig.LogicScriptPanel
{
    public partial class LogicScriptView
    {
        /// <summary>
        /// Filled once in the constructor from all four keyword groups and searched by prefix in
        /// ScriptEditor_CharAdded.
        /// </summary>
        private readonly List<string> _keywordList = new List<string>();

        public LogicScriptViewModel ViewModel;

        public LogicScriptView()
        {
            InitializeComponent();
            ViewModel = new LogicScriptViewModel();
            DataContext = ViewModel;

            scriptEditor.ConfigurationManager.Language = "lua";
            scriptEditor.Lexing.Lexer = Lexer.Lua;

            scriptEditor.AutoComplete.DropRestOfWord = true;
            scriptEditor.AutoComplete.AutoHide = false;

            scriptEditor.Margins[0].Width = 10;

            scriptEditor.Lexing.Keywords.Keywords[0] = "and break do else elseif end false for function goto if in local nil not or repeat return then true until while";
            scriptEditor.Lexing.Keywords.Keywords[1] = "abs acos asin atan ceil cos cosh exp floor fmod log log10 max min pow rad random randomseed sin sinh sgn sqrt tan tanh";
            scriptEditor.Lexing.Keywords.Keywords[2] = "huge maxinteger mininteger pi _UBVERSION _UVERSION _VERSION";
            scriptEditor.Lexing.Keywords.Keywords[3] = "coroutine.wrap coroutine.create coroutine.isyieldable coroutine.running coroutine.yield entity.create global_script.require print tostring tprint UserEvent.notify UserEvent.create";
            
            // Each group is also passed to the lexer under the same index it was stored at above.
            scriptEditor.Lexing.SetKeywords(0, scriptEditor.Lexing.Keywords.Keywords[0]);
            scriptEditor.Lexing.SetKeywords(1, scriptEditor.Lexing.Keywords.Keywords[1]);
            scriptEditor.Lexing.SetKeywords(2, scriptEditor.Lexing.Keywords.Keywords[2]);
            scriptEditor.Lexing.SetKeywords(3, scriptEditor.Lexing.Keywords.Keywords[3]);

            // Splitting on single spaces gives one entry per word; for example, group 2 adds seven
            // entries.
            _keywordList.AddRange(scriptEditor.Lexing.Keywords.Keywords[0].Split(' '));
            _keywordList.AddRange(scriptEditor.Lexing.Keywords.Keywords[1].Split(' '));
            _keywordList.AddRange(scriptEditor.Lexing.Keywords.Keywords[2].Split(' '));
            _keywordList.AddRange(scriptEditor.Lexing.Keywords.Keywords[3].Split(' '));

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        public void Init(IConfigurationTransport configTransport)
        {
            // True only for LocalConnect or ScoutAppServerConnect; any other transport, including
            // null, gives false.
            ViewModel.IsTerminalConnected = configTransport is LocalConnect || configTransport is ScoutAppServerConnect;
        }

        ~LogicScriptView()
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
        }

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(ViewModel == null)
                return;

            // The inequality check stops an echo when the change came from the editor's own
            // TextChanged handler. The caret is moved to the start only when text is loaded from
            // the view model.
            if (e.PropertyName == "ScriptText")
            {
                if (scriptEditor.Text != ViewModel.ScriptText)
                {
                    scriptEditor.Text = ViewModel.ScriptText;
                    scriptEditor.CurrentPos = 0;
                }

            }
        }

        private void ScriptEditor_TextChanged(object sender, EventArgs e)
        {
            if(ViewModel == null)
                return;

            if (ViewModel.ScriptText != scriptEditor.Text)
            {
                ViewModel.ScriptText = scriptEditor.Text;
            }

            // Allows 10 units of width per digit of the line count, capped at five digits. For
            // example, 250 lines gives 3 digits and a width of 30, while 100000 or more lines
            // gives 50.
            int numLen = scriptEditor.Lines.Count.ToString().Length;
            if (numLen > 5) numLen = 5;
            int width = 10 * numLen;
            scriptEditor.Margins[0].Width = width;

            // Validation runs on every change, including text loaded from the view model.
            if (ViewModel.ValidateCommand.CanExecute())
            {
                ViewModel.ValidateCommand.Execute();
            }
        }
        //---------------------------------------------------------------------
        private void ScriptEditor_CharAdded(object sender, CharAddedEventArgs e)
        {
            // A typed space brings up no suggestions.
            if (e.Ch == ' ') return;

            int currentPos = scriptEditor.NativeInterface.GetCurrentPos();
            var word = scriptEditor.GetWordFromPosition(currentPos);

            if (word == string.Empty) return;

            var keys = new List<string>();
            var lowCaseWord = word;
            // Matching ignores case. For example, typing "co" matches "cos", "cosh" and every
            // coroutine entry.
            foreach (var keyword in _keywordList.FindAll(item => item.ToLower().StartsWith(lowCaseWord.ToLower())))
            {
                // Drops the "coroutine." and "entity." prefixes, so the list shows "wrap" rather
                // than "coroutine.wrap".
                keys.Add(keyword.Replace("coroutine.", "").Replace("entity.", ""));
            }
            keys.Sort();
            if (keys.Count > 0)
            {
                // A single match is padded with an empty entry, so Show always receives at least
                // two items.
                if (keys.Count == 1) keys.Add(string.Empty);
                scriptEditor.AutoComplete.Show(keys);
            }
        }

        private void ScriptEditor_SelectionChanged(object sender, EventArgs e)
        {
            // Recolours the text each time the selection changes.
            scriptEditor.Lexing.Colorize();
        }
    }
}
