/*
 * Parses logic scripts with the generated lexer and parser, then checks the tree shape, the token
 * count of a condition and the error texts.
 */
using System.Collections.Generic;
using System.Linq;
using Antlr;
using Antlr4.Runtime;
using Xunit;

namespace Scout.Tests.Grammar
{
    /// <summary>
    /// Lexer, parser and error listener joined as the logic-script check joins them.
    /// </summary>
    public class LogicScriptGrammarTests
    {
        /// <summary>
        /// Both the lexer and the parser drop their default listeners and share one listener, so
        /// every error from either goes into errors in the order it is reported.
        /// </summary>
        private static terminal_grammarParser.ProgContext Parse(string script, List<string> errors)
        {
            var listener = new CustomErrorListener();
            listener.ErrorEventHandler += (sender, args) => errors.Add(args.Message);
            var lexer = new terminal_grammarLexer(new AntlrInputStream(script));
            lexer.RemoveErrorListeners();
            lexer.AddErrorListener(listener);
            var parser = new terminal_grammarParser(new CommonTokenStream(lexer));
            parser.RemoveErrorListeners();
            parser.AddErrorListener(listener);
            return parser.prog();
        }

        [Fact]
        public void ConditionComplexityCountsItsTokens()
        {
            var errors = new List<string>();
            var condition = Parse("if in1 > 5 & !(in2 | true) then out1 = 1;", errors).command()[0].condition();
            // GetUninitializedObject makes the view model without running its constructor;
            // ChildNodeCount needs none of its state.
            var view = (ScoutConfig.LogicScriptPanel.LogicScriptViewModel)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(ScoutConfig.LogicScriptPanel.LogicScriptViewModel));
            // The ten tokens are in1, >, 5, &, !, (, in2, |, true and ).
            Assert.Equal(10, view.ChildNodeCount(condition));
        }

        [Fact]
        public void ValidScriptParsesToProgWithNoError()
        {
            var errors = new List<string>();
            var prog = Parse("if in1 > 5 & !(in2 | true) then out1 = 1 & sms = +79001234567, \"door open\" else out1 = 0;\n"
                             + "while 10 <= in3 do out2 = 1;", errors);
            Assert.Empty(errors);
            var commands = prog.command();
            Assert.Equal(2, commands.Length);
            Assert.Equal("if", commands[0].GetChild(0).GetText());
            Assert.Equal(2, commands[0].expr().Length);
            // & is the top operator of the first condition, so it binds looser than >.
            Assert.Equal("&", commands[0].condition().op.Text);
            Assert.Equal("<=", commands[1].condition().op.Text);
        }

        [Fact]
        public void SyntaxErrorsOfLexerAndParserComeAsText()
        {
            var errors = new List<string>();
            Parse("if in1 > then out1 = 1;\nwhile in2 do out1 = 1 #", errors);
            Assert.Equal(3, errors.Count);
            Assert.StartsWith("line 1:9 ", errors[0]);
            Assert.StartsWith("line 2:22 token recognition error", errors[1]);
            Assert.StartsWith("line 2:23 missing ';'", errors[2]);
        }
    }
}
