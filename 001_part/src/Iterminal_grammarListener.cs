using Antlr4.Runtime.Misc;
using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
using IToken = Antlr4.Runtime.IToken;

/// <summary>
/// This interface defines a complete listener for a parse tree produced by
/// <see cref="terminal_grammarParser"/>.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.5.3")]
[System.CLSCompliant(false)]
public interface Iterminal_grammarListener : IParseTreeListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="terminal_grammarParser.prog"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterProg([NotNull] terminal_grammarParser.ProgContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="terminal_grammarParser.prog"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitProg([NotNull] terminal_grammarParser.ProgContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="terminal_grammarParser.command"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterCommand([NotNull] terminal_grammarParser.CommandContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="terminal_grammarParser.command"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitCommand([NotNull] terminal_grammarParser.CommandContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="terminal_grammarParser.condition"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterCondition([NotNull] terminal_grammarParser.ConditionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="terminal_grammarParser.condition"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitCondition([NotNull] terminal_grammarParser.ConditionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="terminal_grammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExpr([NotNull] terminal_grammarParser.ExprContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="terminal_grammarParser.expr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExpr([NotNull] terminal_grammarParser.ExprContext context);
}
