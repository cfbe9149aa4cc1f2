/*
 * Implements both the lexer listener, whose offending symbol is an int, and the parser listener,
 * whose symbol is a token, so one instance can serve both; each call funnels into OnError, which
 * formats the position and message and raises ErrorEventHandler.
 */
using System;
using Antlr4.Runtime;

namespace Antlr
{
    /// <summary>
    /// Takes the syntax errors of the logic-script lexer and parser in place of the console
    /// listeners and hands each one on as text.
    /// </summary>
    public class CustomErrorListener : IAntlrErrorListener<int>, IAntlrErrorListener<IToken>
    {
        public event EventHandler<CustomErrorEventArgs> ErrorEventHandler;

        public void SyntaxError(IRecognizer recognizer, int offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
        {
            OnError(line, charPositionInLine, msg);
        }

        public void SyntaxError(IRecognizer recognizer, IToken offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
        {
            OnError(line, charPositionInLine, msg);
        }

        private void OnError(int line, int charPositionInLine, string msg)
        {
            // The local copy keeps a subscriber that unsubscribes after the null check from
            // causing a null call; with no subscribers the error is dropped.
            var handler = ErrorEventHandler;
            if (handler != null)
            {
                handler(this, new CustomErrorEventArgs("line " + line + ":" + charPositionInLine + " " + msg));
            }
        }
    }

    public class CustomErrorEventArgs : EventArgs
    {
        public CustomErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
