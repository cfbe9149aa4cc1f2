/*
 * Code-behind for a Lua script editor panel built on a ScintillaNet control. The constructor
 * creates the StandManagerViewModel, attaches the log lists, sets up Lua lexing, collects the
 * lexer's built-in keywords for completion, registers completion icons and key bindings, and hides
 * the panel if Lua is unavailable or setup throws. Script text is mirrored both ways between the
 * editor and ViewModel.ScriptText, each side writing only when the texts differ so edits do not
 * echo back. Every sync refreshes keyword sets 5 and 6 with function and top-level variable names
 * scanned from the text; these also feed completion, along with names local to the function around
 * the caret.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ScintillaNet;
using ScintillaNet.Configuration;
using ScoutConfig.StandManagerPanel.ViewModels;
using Scout.MT600.Common;
using Scout.MT600.Common.ErrorLog;
using BindableCommand = ScintillaNet.BindableCommand;

namespace ScoutConfig.StandManagerPanel.Views
{
    /// <summary>
    /// Логика взаимодействия для StandManagerView.xaml
    /// </summary>
    public partial class StandManagerView
    {
        /// <summary>
        /// Assigned in the constructor; handlers check for null because setup can throw before it
        /// is set.
        /// </summary>
        public StandManagerViewModel ViewModel;
        /// <summary>
        /// Built once in the constructor by splitting each lexer keyword list on spaces, then read
        /// on every completion.
        /// </summary>
        private readonly List<string> _keywords = new List<string>();

        /// <summary>
        /// Вызывает инициализацию компонентов View.
        /// Создает объект ViewModel.
        /// </summary>
        public StandManagerView()
        {
            InitializeComponent();

            // Catching all Exceptions
            try
            {

                ViewModel = new StandManagerViewModel();
                DataContext = ViewModel;

                // The logs get their source only if the lists are visible at construction time.
                if (lstLog.Visibility == Visibility.Visible)
                {
                    lstLog.DataContext = ViewModel.LogItemsSource;
                }

                lstLog.AutoScroll = true;

                if (lstProfLog.Visibility == Visibility.Visible)
                {
                    lstProfLog.DataContext = ViewModel.LogItemsSource;
                }

                lstProfLog.AutoScroll = true;
                ViewModel.PropertyChanged += ViewModel_PropertyChanged;

                txtScriptText.ConfigurationManager.Language = "lua";
                txtScriptText.Lexing.Lexer = Lexer.Lua;

                txtScriptText.AutoComplete.DropRestOfWord = true;
                txtScriptText.AutoComplete.AutoHide = false;
                txtScriptText.Margins[0].Width = 10;

                // Each entry is one space-separated string of keywords, so it is split into single
                // words.
                foreach (string key in txtScriptText.Lexing.Keywords.Keywords)
                {
                    _keywords.AddRange(key.Split(' '));
                }

                // One bitmap is registered under types 0 to 3 with different transparent colours;
                // completion entries pick their icon with the ?0 to ?3 suffix.
                var images = new List<Bitmap>
                {
                    new Bitmap(ScoutConfig.Main.Properties.Resources.NoImage)
                };

                RegisterImage(0, images[0], Color.Blue);
                RegisterImage(1, images[0], Color.Olive);
                RegisterImage(2, images[0], Color.Chocolate);
                RegisterImage(3, images[0], Color.Gray);

                txtScriptText.Commands.AddBinding(
                    System.Windows.Forms.Keys.K,
                    System.Windows.Forms.Keys.Control,
                    (BindableCommand)10020);
                txtScriptText.Commands.AddBinding(
                    System.Windows.Forms.Keys.Add,
                    System.Windows.Forms.Keys.Control,
                    BindableCommand.ZoomIn);
                txtScriptText.Commands.AddBinding(
                    '-',
                    System.Windows.Forms.Keys.Subtract,
                    BindableCommand.ZoomOut);

                // Without Lua support the panel is hidden.
                if (!ViewModel.LuaIsAvalible)
                {
                    SetBinding(VisibilityProperty, new System.Windows.Data.Binding());
                    Visibility = Visibility.Hidden;
                }

            }
            catch (System.Exception ex)
            {
                // Any setup failure is logged and hides the panel instead of escaping the
                // constructor.
                ErrorLogClass.OnGetError(ex);
                Visibility = Visibility.Hidden;
            }
        }

        private void RegisterImage(int type, Bitmap image, Color transparentColor)
        {
            // The XPM converter takes the transparent colour as an HTML colour string.
            var bgColorHtml = Utilities.ColorToHtml(transparentColor);
            txtScriptText.AutoComplete.RegisterImage(type, XpmConverter.ConvertToXPM(image, bgColorHtml));
        }

        /// <summary>
        /// В случае если во ViewModel изменилось значения <see cref="StandManagerViewModel.ScriptText"/> меняем его и в текстовом поле,
        /// иначе измеение текста последней функции будет потеряно
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ViewModel == null)
                return;

            // The comparison stops the round trip: when the editor's own edit updated ScriptText,
            // the texts already match and the caret is not moved.
            if (e.PropertyName == "ScriptText" && txtScriptText.Text != ViewModel.ScriptText)
            {
                txtScriptText.Text = ViewModel.ScriptText;
                // Text loaded from the view model puts the caret at the start.
                txtScriptText.CurrentPos = 0;

                // Names are joined with a trailing space each, e.g. foo and bar give "foo bar ",
                // and pushed to the lexer as set 5; set 6 gets the global names the same way.
                txtScriptText.Lexing.Keywords.Keywords[5] = GetFunctionNames().Aggregate("",
                    (current, element) => current + (element + " "));
                txtScriptText.Lexing.SetKeywords(5, txtScriptText.Lexing.Keywords.Keywords[5]);

                txtScriptText.Lexing.Keywords.Keywords[6] = GetGlobalVariablesNames().Aggregate("",
                    (current, element) => current + (element + " "));
                txtScriptText.Lexing.SetKeywords(6, txtScriptText.Lexing.Keywords.Keywords[6]);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // The clicked button's Tag is passed as the command parameter.
                ViewModel.ScriptButtonCommand.Execute(((System.Windows.Controls.Button)sender).Tag); // Обработка команды нажатия на кнопку
            }
        }

        /// <summary>
        /// Обработчик изменения текста поля ввода.
        /// Устанавливает в свойство <see cref="StandManagerViewModel.ScriptText"/> значение, написанное в текстовом поля.
        /// </summary>
        private void TxtScriptTextTextChanged(object sender, System.EventArgs e)
        {
            if (ViewModel == null)
                return;

            // Only a real difference is written, so the PropertyChanged this raises finds matching
            // texts and does not rewrite the editor.
            if (ViewModel.ScriptText != txtScriptText.Text)
            {
                ViewModel.ScriptText = txtScriptText.Text;

                txtScriptText.Lexing.Keywords.Keywords[5] = GetFunctionNames().Aggregate("",
                    (current, element) => current + (element + " "));
                txtScriptText.Lexing.SetKeywords(5, txtScriptText.Lexing.Keywords.Keywords[5]);

                txtScriptText.Lexing.Keywords.Keywords[6] = GetGlobalVariablesNames().Aggregate("",
                   (current, element) => current + (element + " "));
                txtScriptText.Lexing.SetKeywords(6, txtScriptText.Lexing.Keywords.Keywords[6]);
            }

            //Изменяем ширину номера строки в зависимости от длины этого номера
            var lengthOfZeroCounter = txtScriptText.Lines.Count.ToString().Length;
            // Capped at five digits, then 10 units per digit: 42 lines give 20, 250000 lines give
            // 50.
            if (lengthOfZeroCounter > 5)
            {
                lengthOfZeroCounter = 5;
            }

            var margin = 10*lengthOfZeroCounter;
            txtScriptText.Margins[0].Width = margin;
        }

        ~StandManagerView()
        {
            if (ViewModel != null)
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        private void TxtScriptTextCharAdded(object sender, CharAddedEventArgs e)
        {
            // Typing a space never opens completion.
            if (e.Ch == ' ')
                return;

            var currentPos = txtScriptText.NativeInterface.GetCurrentPos();

            // The word under the caret is the prefix to complete; with no word there, nothing is
            // shown.
            var word = txtScriptText.GetWordFromPosition(currentPos);

            if (word == string.Empty)
            {
                return;
            }

            // Each candidate is stored as name?N, where N picks the icon registered in the
            // constructor: 0 keyword, 1 function, 2 global, 3 function-local. Sources are added in
            // that order and a name already present from an earlier source is skipped, so a global
            // that is also a keyword shows with the keyword icon. Matching is a case-insensitive
            // prefix test: typing "PR" matches "print".
            var wordList = new List<string>();
            foreach (var element in _keywords.FindAll(item => item.ToLower().StartsWith(word.ToLower())))
            {
                if (wordList.Exists(item => item.Contains(element + "?")) == false)
                {
                    wordList.Add((element + "?0")
                        .Replace("\n", "")
                        .Replace("\r", ""));
                }
            }

            foreach (var element in GetFunctionNames().FindAll(item => item.ToLower().StartsWith(word.ToLower())))
            {
                if (wordList.Exists(item => item.Contains(element + "?")) == false)
                {
                    wordList.Add(element + "?1".Replace("\n", "").Replace("\r", ""));
                }
            }

            foreach (var element in GetGlobalVariablesNames().FindAll(item => item.ToLower().StartsWith(word.ToLower())))
            {
                if (wordList.Exists(item => item.Contains(element + "?")) == false)
                {
                    wordList.Add(element + "?2".Replace("\n", "").Replace("\r", ""));
                }
            }

            foreach (var element in GetFunctionVariablesNames(currentPos)
                .FindAll(item => item.ToLower().StartsWith(word.ToLower())))
            {
                if (wordList.Exists(item => item.Contains(element + "?")) == false)
                {
                    wordList.Add(element + "?3".Replace("\n", "").Replace("\r", ""));
                }
            }

            // Whitespace-only entries are dropped, and the list is sorted with the default
            // culture-aware string comparison before it is shown.
            wordList.RemoveAll(item => item.Trim() == string.Empty);
            wordList.Sort();

            if (wordList.Count > 0)
                txtScriptText.AutoComplete.Show(wordList);
        }

        /// <summary>
        /// Scans for each "function " and takes the text between it and the next "(", e.g. "local
        /// function foo(a)" yields "foo". The scan resumes just after the keyword and stops when no
        /// further "function " is found or when no "(" follows at least one character after it.
        /// </summary>
        private List<string> GetFunctionNames()
        {
            var result = new List<string>();

            bool exit;

            int currentStartIndex = 0;

            do
            {
                exit = false;

                var indexFunctionStart = txtScriptText.Text.IndexOf("function ", currentStartIndex);

                if (indexFunctionStart >= 0)
                {
                    var indexFunctionEnd = txtScriptText.Text.IndexOf("(", indexFunctionStart);

                    // 9 is the length of "function ".
                    indexFunctionStart += 9;

                    if (indexFunctionEnd > indexFunctionStart)
                    {
                        result.Add(txtScriptText.Text.Substring(indexFunctionStart, indexFunctionEnd - indexFunctionStart));
                        exit = true;
                    }

                    currentStartIndex = indexFunctionStart;
                }

            } while (exit);

            return result;
        }

        /// <summary>
        /// Top-level variables: only text before the first "function" is read, tabs and "local "
        /// are removed, and for every line with '=' the trimmed text before the first '=' is kept
        /// if it has only letters, digits and underscores. "local count = 0" gives "count"; "t.x =
        /// 1" is rejected for its dot.
        /// </summary>
        private List<string> GetGlobalVariablesNames()
        {
            var result = new List<string>();

            var buffer = txtScriptText.Text;

            if (buffer.Contains("function"))
            {
                buffer = buffer.Substring(0, buffer.IndexOf("function"));
            }

            while (buffer != buffer.Replace("\t", ""))
            {
                buffer = buffer.Replace("\t", "");
            }

            buffer = buffer.Replace("local ", "");

            foreach (var element in buffer.Split('\n'))
            {
                var line = element.Replace('\r', 'n');

                if (line.Contains('='))
                {
                    var variableName = line.Substring(0, line.IndexOf('=')).Trim();

                    bool isRightFunctionName = variableName.All(symbol => char.IsLetterOrDigit(symbol) || symbol == '_');

                    if (isRightFunctionName)
                    {
                        result.Add(variableName);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Names local to the function around the caret; the raw bytes are decoded as code page
        /// 1251, and a text shorter than two characters gives nothing.
        /// </summary>
        private List<string> GetFunctionVariablesNames(int pos)
        {
            var result = new List<string>();

            var buffer = System.Text.Encoding.GetEncoding(1251).GetString(txtScriptText.RawText);

            if (buffer.Length < 2)
            {
                return result;
            }

            int start;
            int stop;

            if (pos == -1)
            {
                pos = 0;

                if (pos > txtScriptText.Text.Length)
                {
                    return result;
                }

                start = buffer.IndexOf("function ", pos);

                stop = buffer.LastIndexOf("\nend", pos);

                if (start < stop && start > 0)
                {
                    buffer = buffer.Substring(start, stop - start);
                }
            }
            else
            {
                if (pos > buffer.Length)
                {
                    return result;
                }
                // The enclosing function runs from the last "function " at or before the caret to
                // the first "\r\nend" after it; unless that start lies after offset 0 and before
                // the stop, the whole text is scanned instead.
                start = buffer.LastIndexOf("function ", pos, System.StringComparison.CurrentCulture);

                stop = buffer.IndexOf("\r\nend", pos - 1, System.StringComparison.CurrentCulture);

                if (start < stop && start > 0)
                {
                    buffer = buffer.Substring(start, stop - start);
                }
            }

            while (buffer != buffer.Replace("\t", ""))
            {
                buffer = buffer.Replace("\t", "");
            }

            buffer = buffer.Replace("local ", "");

            foreach (var element in buffer.Split('\n'))
            {
                var line = element.Replace('\r', 'n');

                // Declaration lines contribute their parameters: the text between the first '('
                // and the first ')' is split on commas, and each trimmed part made only of letters
                // and digits is kept, so "function f(a, b)" gives a and b.
                if (line.Contains("function "))
                {
                    int i = line.IndexOf("(");
                    int j = line.IndexOf(")");

                    if (i > 0 && j - 1 > i)
                    {
                        var arguments = line.Substring(i + 1, j - i - 1);

                        var spliter = arguments.Split(',');

                        foreach (var arg in spliter)
                        {
                            if (arg.Trim() == string.Empty)
                            {
                                continue;
                            }
                            var isRightArgumentName = true;

                            foreach (var ch in from ch in arg.Trim() where !char.IsLetterOrDigit(ch) select ch)
                            {
                                isRightArgumentName = false;
                            }

                            if (isRightArgumentName)
                            {
                                result.Add(arg.Trim());
                            }
                        }
                    }
                }
                else if (line.Contains('='))
                {
                    // Other lines with '=' give their trimmed left side under the same
                    // letters-and-digits rule; unlike the global scan, underscores are rejected
                    // here.
                    var variableName = line.Substring(0, line.IndexOf('=')).Trim();

                    var isRightFunctionName = true;

                    foreach (var ch in from ch in variableName where !char.IsLetterOrDigit(ch) select ch)
                    {
                        isRightFunctionName = false;
                    }

                    if (isRightFunctionName)
                    {
                        result.Add(variableName);
                    }
                }
            }
            return result;
        }

        private void TxtScriptTextSelectionChanged(object sender, System.EventArgs e)
        {
            // The current selection becomes keyword set 7 and the text is recoloured, so the lexer
            // can style matching words with that set's style; an empty selection clears the set.
            txtScriptText.Lexing.Keywords.Keywords[7] = txtScriptText.Selection.Text;

            txtScriptText.Lexing.SetKeywords(
                7,
                txtScriptText.Lexing.Keywords.Keywords[7]);

            txtScriptText.Lexing.Colorize();
        }

        private void StandManagerView_OnKeyDown(object sender, KeyEventArgs e)
        {
            // F5 starts the script through StartCommand only when it can execute, passing the view
            // as the parameter.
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
