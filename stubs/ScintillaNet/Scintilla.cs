// Stand-in for ScintillaNET: the editor control keeps its text in the WinForms Control; lexing,
// autocompletion and key bindings are settings without a native editor behind them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ScintillaNet.Configuration;

namespace ScintillaNet.Configuration
{
    public class ConfigurationManager
    {
        public string Language { get; set; }
    }
}

namespace ScintillaNet
{
    public enum Lexer
    {
        Null = 1,
        Lua = 15
    }

    public enum BindableCommand
    {
        ZoomIn = 2333,
        ZoomOut = 2334
    }

    public class CharAddedEventArgs : EventArgs
    {
        public CharAddedEventArgs(char ch)
        {
            Ch = ch;
        }

        public char Ch { get; private set; }
    }

    public class KeywordCollection
    {
        public string[] Keywords { get; } = new string[9];
    }

    public class Lexing
    {
        public Lexer Lexer { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();

        public void SetKeywords(int keywordSet, string list)
        {
            Keywords.Keywords[keywordSet] = list;
        }

        /// <summary>
        /// Empty in this stub, whereas ScintillaNET restyles the text with the current lexer.
        /// </summary>
        public void Colorize()
        {
        }
    }

    public class AutoComplete
    {
        public bool DropRestOfWord { get; set; }
        public bool AutoHide { get; set; }

        public void RegisterImage(int type, string xpmImage)
        {
        }

        /// <summary>
        /// Shows nothing in this stub, whereas ScintillaNET opens the list under the caret.
        /// </summary>
        public void Show(IEnumerable<string> list)
        {
        }
    }

    public class Margin
    {
        public int Width { get; set; }
    }

    public class MarginCollection
    {
        private readonly Margin[] _margins = { new Margin(), new Margin(), new Margin(), new Margin(), new Margin() };

        public Margin this[int index]
        {
            get { return _margins[index]; }
        }
    }

    public class LinesCollection
    {
        private readonly Scintilla _scintilla;

        internal LinesCollection(Scintilla scintilla)
        {
            _scintilla = scintilla;
        }

        public int Count
        {
            get { return _scintilla.Text.Split('\n').Length; }
        }
    }

    public class Selection
    {
        public string Text { get; set; }
    }

    public class Commands
    {
        public void AddBinding(Keys shortcut, Keys modifiers, BindableCommand command)
        {
        }

        public void AddBinding(char shortcut, Keys modifiers, BindableCommand command)
        {
        }
    }

    public class NativeInterface
    {
        private readonly Scintilla _scintilla;

        internal NativeInterface(Scintilla scintilla)
        {
            _scintilla = scintilla;
        }

        public int GetCurrentPos()
        {
            return _scintilla.CurrentPos;
        }
    }

    public static class Utilities
    {
        public static string ColorToHtml(Color color)
        {
            return ColorTranslator.ToHtml(color);
        }
    }

    public static class XpmConverter
    {
        public static string ConvertToXPM(Bitmap image, string transparentColor)
        {
            // Gives an empty string in this stub, whereas ScintillaNET builds XPM image text from
            // the bitmap.
            return string.Empty;
        }
    }

    public class Scintilla : Control
    {
        public Scintilla()
        {
            Lines = new LinesCollection(this);
            NativeInterface = new NativeInterface(this);
        }

        public event EventHandler<CharAddedEventArgs> CharAdded;
        public event EventHandler SelectionChanged;

        public ConfigurationManager ConfigurationManager { get; } = new ConfigurationManager();
        public Lexing Lexing { get; } = new Lexing();
        public AutoComplete AutoComplete { get; } = new AutoComplete();
        public MarginCollection Margins { get; } = new MarginCollection();
        public Commands Commands { get; } = new Commands();
        public Selection Selection { get; } = new Selection();
        public LinesCollection Lines { get; private set; }
        public NativeInterface NativeInterface { get; private set; }
        public int CurrentPos { get; set; }

        public byte[] RawText
        {
            get { return Encoding.GetEncoding(1251).GetBytes(Text); }
        }

        /// <summary>
        /// Takes only the characters to the left of position. For "foo_bar" at position 3 this
        /// gives "foo", while ScintillaNET returns the whole word around the position, "foo_bar".
        /// </summary>
        public string GetWordFromPosition(int position)
        {
            var text = Text;
            var start = Math.Min(position, text.Length);
            while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_'))
            {
                start--;
            }
            return text.Substring(start, Math.Min(position, text.Length) - start);
        }
    }
}
