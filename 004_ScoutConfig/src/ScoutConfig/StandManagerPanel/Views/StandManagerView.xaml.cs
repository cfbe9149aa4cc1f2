/*
 * Hosts a Lua script editor built on ScintillaNet inside a WPF view and keeps it in step with a
 * StandManagerViewModel. Text flows both ways: PropertyChanged pushes the view model's ScriptText
 * into the editor, and OnTextChanged pushes edits back. Each compares the two texts first, so an
 * update does not bounce back and forth. After either update, the function and variable names
 * scanned from the script are written into lexer keyword sets 5 and 6. OnCharAdded builds the
 * completion list from the lexer keywords plus the names found by FindFunctions, FindVariables and
 * FindWord.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ScintillaNet;
using ScoutConfig.Properties;
using ScoutConfig.SharedClasses;
using ScoutConfig.StandManagerPanel.ViewModels;
using Keys = System.Windows.Forms.Keys;

namespace ScoutConfig.StandManagerPanel.Views
{
    /// <summary>
    /// Interaction logic for StandManagerView.xaml
    /// </summary>
    public partial class StandManagerView
    {
        #region Fields

        /// <summary>
        /// Also serves as the DataContext. It stays null if creating it throws in the constructor,
        /// which is why the handlers below check it before use.
        /// </summary>
        public StandManagerViewModel ViewModel;

        /// <summary>
        /// Filled once in the constructor by splitting every lexer keyword list on spaces, so each
        /// entry is a single word offered to completion.
        /// </summary>
        private readonly List<string> _keywords = new List<string>();

        #endregion

        #region Constructors

        public StandManagerView()
        {
            InitializeComponent();

            try
            {
                ViewModel = new StandManagerViewModel();
                DataContext = ViewModel;

                // The log lists get their data context only when visible, but auto-scroll is
                // switched on either way.
                if (lstLog.Visibility == Visibility.Visible)
                    lstLog.DataContext = ViewModel.LogItemsSource;
                lstLog.AutoScroll = true;

                if (lstProfLog.Visibility == Visibility.Visible)
                    lstProfLog.DataContext = ViewModel.LogItemsSource;
                lstProfLog.AutoScroll = true;

                ViewModel.PropertyChanged += PropertyChanged;
                editor.ConfigurationManager.Language = "lua";
                editor.Lexing.Lexer = Lexer.Lua;

                editor.AutoComplete.DropRestOfWord = true;
                editor.AutoComplete.AutoHide = false;
                editor.Margins[0].Width = 10;

                // Split on single spaces can yield empty strings, but those never pass the prefix
                // match in OnCharAdded, because the current word there is never empty.
                foreach (var item in editor.Lexing.Keywords.Keywords)
                    _keywords.AddRange(item.Split(' '));

                // One template image is tinted four ways. The type numbers 1 to 3 match the "~N"
                // suffixes that OnCharAdded appends to functions, variables and local words.
                List<Bitmap> lstBitmap = new List<Bitmap>
                                              {
                                                  new Bitmap(Resources.NoImage)
                                              };
                RegisterAutoCompleteImage(0, lstBitmap[0], System.Drawing.Color.Blue);
                RegisterAutoCompleteImage(1, lstBitmap[0], System.Drawing.Color.Olive); //Функции из скриптов
                RegisterAutoCompleteImage(2, lstBitmap[0], System.Drawing.Color.Chocolate);
                RegisterAutoCompleteImage(3, lstBitmap[0], System.Drawing.Color.Gray);

                editor.Commands.AddBinding(Keys.K, Keys.Control, (BindableCommand)10020); 
                editor.Commands.AddBinding(Keys.Add, Keys.Control, BindableCommand.ZoomIn);
                editor.Commands.AddBinding('-', Keys.Subtract, BindableCommand.ZoomOut);

                // Without Lua the whole view is hidden; an exception anywhere in setup is logged
                // and hides it too.
                if (!ViewModel.LuaIsAvalible)
                {
                    SetBinding(VisibilityProperty, new System.Windows.Data.Binding());
                    Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
                Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Converts the bitmap to XPM with the given tint as an HTML colour string, so one picture
        /// can mark several completion types.
        /// </summary>
        private void RegisterAutoCompleteImage(int type, System.Drawing.Bitmap templateImage, System.Drawing.Color tint)
        {
            editor.AutoComplete.RegisterImage(type, XpmConverter.ConvertToXPM(templateImage, Utilities.ColorToHtml(tint)));
        }

        /// <summary>
        /// Only ScriptText changes are handled. The inequality check prevents re-setting the editor
        /// with the text it just sent through OnTextChanged. The caret goes back to the start, and
        /// sets 5 and 6 become space-joined name lists, for example functions foo and bar give "foo
        /// bar ".
        /// </summary>
        private void PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (ViewModel == null)
                return;
            if (e.PropertyName == "ScriptText")
            {
                if (editor.Text != ViewModel.ScriptText)
                {
                    editor.Text = ViewModel.ScriptText;
                    editor.CurrentPos = 0;
                    editor.Lexing.Keywords.Keywords[5] = FindFunctions().Aggregate("", (b, c) => b + c + " ");
                    editor.Lexing.SetKeywords(5, editor.Lexing.Keywords.Keywords[5]);
                    editor.Lexing.Keywords.Keywords[6] = FindVariables().Aggregate("", (b, c) => b + c + " ");
                    editor.Lexing.SetKeywords(6, editor.Lexing.Keywords.Keywords[6]);
                }
            }
        }

        #endregion

        private void TlbDataLog_OnScriptButtonClick(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
                ViewModel.ScriptButtonCommand.Execute(((Button)sender).Tag);
        }

        /// <summary>
        /// Besides syncing text, this resizes the line-number margin to 10 px per digit of the line
        /// count, capped at five digits: 250 lines give 30 px, and 123456 lines give 50 px.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            if (ViewModel == null)
                return;
            if (ViewModel.ScriptText != editor.Text)
            {

                ViewModel.ScriptText = editor.Text;
                editor.Lexing.Keywords.Keywords[5] = FindFunctions().Aggregate("", (b, c) => b + c + " ");
                editor.Lexing.SetKeywords(5, editor.Lexing.Keywords.Keywords[5]);
                editor.Lexing.Keywords.Keywords[6] = FindVariables().Aggregate("", (b, c) => b + c + " ");
                editor.Lexing.SetKeywords(6, editor.Lexing.Keywords.Keywords[6]);
            }
            int i = editor.Lines.Count.ToString().Length;
            if (i > 5) i = 5;
            int j = 10 * i;
            editor.Margins[0].Width = j;
        }

        /// <summary>
        /// Detaches this view's handler from the view model's event.
        /// </summary>
        ~StandManagerView()
        {
            if (ViewModel != null)
                ViewModel.PropertyChanged -= PropertyChanged;
        }

        /// <summary>
        /// Completion starts from the word at the caret and gathers case-insensitive prefix matches
        /// from four sources. Keywords are added with no suffix, while the other sources get "~1",
        /// "~2" or "~3" for their images. Empty entries are dropped, since FindVariables can yield
        /// an empty name for a line starting with "=". The rest are sorted and shown only if any
        /// remain.
        /// </summary>
        private void OnCharAdded(object sender, CharAddedEventArgs e)
        {
            if (e.Ch == ' ') return;

            int a = editor.NativeInterface.GetCurrentPos();
            var word = editor.GetWordFromPosition(a);
            if (word == string.Empty)
                return;

            var list = new List<string>();

            foreach (var element in _keywords.FindAll(item => item.ToLower().StartsWith(word.ToLower())))
            {
                if (!list.Exists(item => item.Contains(element + " ")))
                    list.Add((element + "~0").Replace(" ", "").Replace("~0", ""));
            }
            foreach (var element in FindFunctions().FindAll(item => item.ToLower().StartsWith(word.ToLower())))
            {
                if (!list.Exists(item => item.Contains(element + " ")))
                {
                    list.Add(element + "~1".Replace(" ", "").Replace("~0", ""));
                }
            }
            foreach (var element in FindVariables().FindAll(item => item.ToLower().StartsWith(word.ToLower())))
            {
                if (!list.Exists(item => item.Contains(element + " ")))
                    list.Add(element + "~2".Replace(" ", "").Replace("~0", ""));
            }

            foreach (var element in FindWord(a).FindAll(item => item.ToLower().StartsWith(word.ToLower())))
            {
                if (!list.Exists(item => item.Contains(element + " ")))
                {
                    list.Add(element + "~3".Replace(" ", "").Replace("~0", ""));
                }
            }
            list.RemoveAll(item => (item.Trim() == string.Empty));
            list.Sort();
            
            if (list.Count > 0)
                editor.AutoComplete.Show(list);

        }

        /// <summary>
        /// Scans for each "function" and takes the text between nine characters after it (the word
        /// plus one space) and the next "(". For example, "function foo(a)" at offset 0 gives l =
        /// 12 and j = 9, so the name is "foo". The loop stops at the first match with no name
        /// before "(" or when no "function" remains.
        /// </summary>
        private List<string> FindFunctions()
        {
            List<string> lst = new List<string>();

            bool flag;
            int i = 0;
            do
            {
                flag = false;
                int j = ((System.Windows.Forms.Control)editor).Text.IndexOf("function", i);
                if (j >= 0)
                {
                    int l = ((System.Windows.Forms.Control)editor).Text.IndexOf("(", j);
                    j += 9;
                    if (l > j)
                    {
                        lst.Add(((System.Windows.Forms.Control)editor).Text.Substring(j, l - j));
                        flag = true;
                    }
                    i = j;
                }
            }
            while (flag);
            return lst;
        }

        /// <summary>
        /// Everything from "--#region" onward is ignored. Each pair of spaces is removed outright,
        /// so "x  = 1" becomes "x= 1" and then "x=1". The text before the first "=" on a line
        /// counts as a variable only if it is letters, digits and underscores. "count = 5" yields
        /// "count", while "local x = 5" yields nothing because "local x" holds a space.
        /// </summary>
        private List<string> FindVariables()
        {
            List<string> lst = new List<string>();

            string text = ((System.Windows.Forms.Control)editor).Text;

            if (text.Contains("--#region"))
                text = text.Substring(0, text.IndexOf("--#region"));
            while (text != text.Replace("  ", ""))
                text = text.Replace("  ", "");
            text = text.Replace("= ", "=");
            string[] lines = text.Split('\n');

            foreach (string entryLine in lines)
            {
                string line = entryLine.Replace('\r', 'n');
                
                if (line.Contains("="))
                {

                    string word = line.Substring(0, line.IndexOf("=")).Trim();

                    bool tag = true;
                    foreach (var c in word)
                        if (!char.IsLetterOrDigit(c) && c != '_')
                        {
                            tag = false;
                        }
                    if (tag)
                    {
                        lst.Add(word);
                    }
                }
            }
            
            return lst;
        }

        /// <summary>
        /// Decodes the raw editor bytes with code page 1251. With a real caret position, it narrows
        /// the text to the span from the nearest "function" at or before the caret to the next
        /// "end" from one character before it, so only that function's names are found. From each
        /// line it collects parameter names from "function" lines and assignment targets from lines
        /// with "=". Unlike FindVariables, names containing an underscore are rejected here.
        /// </summary>
        private List<string> FindWord(int position)
        {
            List<string> lst = new List<string>();

            string text = System.Text.Encoding.GetEncoding(1251).GetString(editor.RawText);
            if (text.Length < 2)
                return lst;
            int start, end;
            // A position of -1 searches from the start of the text instead of around the caret.
            if (position == -1)
            {
                position = 0;
                if (position > ((System.Windows.Forms.Control)editor).Text.Length)
                    return lst;
                start = text.IndexOf("function", position);
                end = text.LastIndexOf("end", position);

                if (start < end && start > 0)
                {
                    text = text.Substring(start, end - start);
                }
            }
            else
            {
                if (position > text.Length)
                    return lst;
                start = text.LastIndexOf("function", position, StringComparison.CurrentCulture);
                end = text.IndexOf("end", position - 1, StringComparison.CurrentCulture);

                if (start < end && start > 0)
                {
                    text = text.Substring(start, end - start);
                }
            }

            while (text != text.Replace("  ", ""))
                text = text.Replace("  ", "");
            text = text.Replace("= ", "=");
            string[] lines = text.Split('\n');

            foreach (string entryLine in lines)
            {
                string line = entryLine.Replace('\r', 'n');

                if (line.Contains("function"))
                {
                    var paramsStart = line.IndexOf("(");
                    var paramsEnd = line.IndexOf(")");
                    // Parameters are the comma-separated names between the first "(" and ")" on a
                    // line containing "function". Entries are trimmed, and those that still contain
                    // any non-alphanumeric character are skipped.
                    if (paramsStart > 0 && paramsEnd - 1 > paramsStart)
                    {
                        string paramsText = line.Substring(paramsStart + 1, paramsEnd - paramsStart - 1);

                        string[] paramsLines = paramsText.Split(',');
                        foreach (var l in paramsLines)
                        {
                            string word = l.Trim();
                            if (word == string.Empty)
                                continue;
                            bool tag = true;
                            foreach (var c in word)
                                if (!char.IsLetterOrDigit(c))
                                {
                                    tag = false;
                                }
                            if (tag)
                            {
                                lst.Add(word);
                            }
                        }
                    }
                }
                else if (line.Contains("="))
                {

                    string word = line.Substring(0, line.IndexOf("=")).Trim();

                    var tag = true;
                    foreach (var c in word)
                        if (!char.IsLetterOrDigit(c))
                        {
                            tag = false;
                        }
                    if (tag)
                    {
                        lst.Add(word);
                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// The selected text becomes keyword set 7 and the lexer recolours the document, so other
        /// occurrences of the selection are styled by that set.
        /// </summary>
        private void editor_SelectionChanged(object sender, EventArgs e)
        {
            editor.Lexing.Keywords.Keywords[7] = editor.Selection.Text;
            editor.Lexing.SetKeywords(7, editor.Lexing.Keywords.Keywords[7]);
            editor.Lexing.Colorize();
        }

        /// <summary>
        /// F5 runs the view model's start command, passing this view, only when the command reports
        /// it can execute.
        /// </summary>
        private void StandManagerView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5)
            {
                if (ViewModel.StartCommand.CanExecute(this))
                {
                    ViewModel.StartCommand.Execute(this);
                }
            }
        }

    }
}
