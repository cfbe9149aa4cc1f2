using System;
using System.Text;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.5.3")]
[System.CLSCompliant(false)]
public class terminal_grammarParser : Parser {
	public const int
		T__0=1, T__1=2, T__2=3, T__3=4, T__4=5, T__5=6, T__6=7, T__7=8, T__8=9,
		T__9=10, T__10=11, T__11=12, T__12=13, T__13=14, T__14=15, T__15=16, T__16=17,
		T__17=18, T__18=19, T__19=20, VALUEREADONLY=21, VALUEWRITEONLY=22, BOOL=23,
		PHONE=24, LETTER=25, INT=26, WS=27;
	public const int
		RULE_prog = 0, RULE_command = 1, RULE_condition = 2, RULE_expr = 3;
	public static readonly string[] ruleNames = {
		"prog", "command", "condition", "expr"
	};

	private static readonly string[] _LiteralNames = {
		null, "'if'", "'then'", "'else'", "';'", "'while'", "'do'", "'&'", "'|'",
		"'=='", "'>'", "'<'", "'>='", "'<='", "'!='", "'!'", "'('", "')'", "'sms'",
		"'='", "','"
	};
	private static readonly string[] _SymbolicNames = {
		null, null, null, null, null, null, null, null, null, null, null, null,
		null, null, null, null, null, null, null, null, null, "VALUEREADONLY",
		"VALUEWRITEONLY", "BOOL", "PHONE", "LETTER", "INT", "WS"
	};
	public static readonly IVocabulary DefaultVocabulary = new Vocabulary(_LiteralNames, _SymbolicNames);

	[NotNull]
	public override IVocabulary Vocabulary
	{
		get
		{
			return DefaultVocabulary;
		}
	}

	private ITokenStream TokenStream { get { return _input; } }

	public override string[] TokenNames
	{
		get
		{
			string[] tokenNames = new string[_SymbolicNames.Length];
			for (int i = 0; i < tokenNames.Length; i++)
			{
				tokenNames[i] = DefaultVocabulary.GetDisplayName(i);
			}
			return tokenNames;
		}
	}

	public override string GrammarFileName { get { return "terminal_grammar.g4"; } }

	public override string[] RuleNames { get { return ruleNames; } }

	public override string SerializedAtn { get { return _serializedATN; } }

	public terminal_grammarParser(ITokenStream input)
		: base(input)
	{
		Interpreter = new ParserATNSimulator(this, _ATN);
	}

	public class ProgContext : ParserRuleContext {
		public ITerminalNode Eof() { return GetToken(terminal_grammarParser.Eof, 0); }
		public CommandContext[] command() {
			return GetRuleContexts<CommandContext>();
		}
		public CommandContext command(int i) {
			return GetRuleContext<CommandContext>(i);
		}
		public ProgContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_prog; } }
		public override void EnterRule(IParseTreeListener listener) {
			Iterminal_grammarListener typedListener = listener as Iterminal_grammarListener;
			if (typedListener != null) typedListener.EnterProg(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			Iterminal_grammarListener typedListener = listener as Iterminal_grammarListener;
			if (typedListener != null) typedListener.ExitProg(this);
		}
	}

	[RuleVersion(0)]
	public ProgContext prog() {
		ProgContext _localctx = new ProgContext(Context, State);
		EnterRule(_localctx, 0, RULE_prog);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 9;
			ErrorHandler.Sync(this);
			_la = TokenStream.La(1);
			do {
				{
				State = 8;
				command();
				}
				State = 11;
				ErrorHandler.Sync(this);
				_la = TokenStream.La(1);
			} while ( _la==T__0 || _la==T__4 );
			State = 13;
			Match(Eof);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	public class CommandContext : ParserRuleContext {
		public ConditionContext condition() {
			return GetRuleContext<ConditionContext>(0);
		}
		public ExprContext[] expr() {
			return GetRuleContexts<ExprContext>();
		}
		public ExprContext expr(int i) {
			return GetRuleContext<ExprContext>(i);
		}
		public CommandContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_command; } }
		public override void EnterRule(IParseTreeListener listener) {
			Iterminal_grammarListener typedListener = listener as Iterminal_grammarListener;
			if (typedListener != null) typedListener.EnterCommand(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			Iterminal_grammarListener typedListener = listener as Iterminal_grammarListener;
			if (typedListener != null) typedListener.ExitCommand(this);
		}
	}

	[RuleVersion(0)]
	public CommandContext command() {
		CommandContext _localctx = new CommandContext(Context, State);
		EnterRule(_localctx, 2, RULE_command);
		int _la;
		try {
			State = 31;
			switch (TokenStream.La(1)) {
			case T__0:
				EnterOuterAlt(_localctx, 1);
				{
				State = 15;
				Match(T__0);
				State = 16;
				condition(0);
				State = 17;
				Match(T__1);
				State = 18;
				expr(0);
				State = 21;
				_la = TokenStream.La(1);
				if (_la==T__2) {
					{
					State = 19;
					Match(T__2);
					State = 20;
					expr(0);
					}
				}

				State = 23;
				Match(T__3);
				}
				break;
			case T__4:
				EnterOuterAlt(_localctx, 2);
				{
				State = 25;
				Match(T__4);
				State = 26;
				condition(0);
				State = 27;
				Match(T__5);
				State = 28;
				expr(0);
				State = 29;
				Match(T__3);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	public class ConditionContext : ParserRuleContext {
		public IToken op;
		public ITerminalNode VALUEREADONLY() { return GetToken(terminal_grammarParser.VALUEREADONLY, 0); }
		public ITerminalNode INT() { return GetToken(terminal_grammarParser.INT, 0); }
		public ConditionContext[] condition() {
			return GetRuleContexts<ConditionContext>();
		}
		public ConditionContext condition(int i) {
			return GetRuleContext<ConditionContext>(i);
		}
		public ITerminalNode BOOL() { return GetToken(terminal_grammarParser.BOOL, 0); }
		public ConditionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_condition; } }
		public override void EnterRule(IParseTreeListener listener) {
			Iterminal_grammarListener typedListener = listener as Iterminal_grammarListener;
			if (typedListener != null) typedListener.EnterCondition(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			Iterminal_grammarListener typedListener = listener as Iterminal_grammarListener;
			if (typedListener != null) typedListener.ExitCondition(this);
		}
	}

	[RuleVersion(0)]
	public ConditionContext condition() {
		return condition(0);
	}

	private ConditionContext condition(int _p) {
		ParserRuleContext _parentctx = Context;
		int _parentState = State;
		ConditionContext _localctx = new ConditionContext(Context, _parentState);
		int _startState = 4;
		EnterRecursionRule(_localctx, 4, RULE_condition, _p);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			{
			State = 55;
			ErrorHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(TokenStream,3,Context) ) {
			case 1:
				{
				State = 34;
				Match(VALUEREADONLY);
				State = 35;
				((ConditionContext)_localctx).op = TokenStream.Lt(1);
				_la = TokenStream.La(1);
				if ( !((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << T__8) | (1L << T__9) | (1L << T__10) | (1L << T__11) | (1L << T__12) | (1L << T__13))) != 0)) ) {
					((ConditionContext)_localctx).op = ErrorHandler.RecoverInline(this);
				}
				else {
					Consume();
				}
				State = 36;
				Match(INT);
				}
				break;
			case 2:
				{
				State = 37;
				Match(T__14);
				State = 38;
				Match(VALUEREADONLY);
				}
				break;
			case 3:
				{
				State = 39;
				Match(VALUEREADONLY);
				}
				break;
			case 4:
				{
				State = 40;
				Match(INT);
				State = 41;
				((ConditionContext)_localctx).op = TokenStream.Lt(1);
				_la = TokenStream.La(1);
				if ( !((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << T__8) | (1L << T__9) | (1L << T__10) | (1L << T__11) | (1L << T__12) | (1L << T__13))) != 0)) ) {
					((ConditionContext)_localctx).op = ErrorHandler.RecoverInline(this);
				}
				else {
					Consume();
				}
				State = 42;
				Match(VALUEREADONLY);
				}
				break;
			case 5:
				{
				State = 43;
				Match(T__15);
				State = 44;
				condition(0);
				State = 45;
				Match(T__16);
				}
				break;
			case 6:
				{
				State = 47;
				Match(T__14);
				State = 48;
				Match(T__15);
				State = 49;
				condition(0);
				State = 50;
				Match(T__16);
				}
				break;
			case 7:
				{
				State = 52;
				Match(T__14);
				State = 53;
				Match(BOOL);
				}
				break;
			case 8:
				{
				State = 54;
				Match(BOOL);
				}
				break;
			}
			Context.stop = TokenStream.Lt(-1);
			State = 62;
			ErrorHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(TokenStream,4,Context);
			while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber ) {
				if ( _alt==1 ) {
					if ( _parseListeners!=null )
						TriggerExitRuleEvent();
					{
					{
					_localctx = new ConditionContext(_parentctx, _parentState);
					PushNewRecursionContext(_localctx, _startState, RULE_condition);
					State = 57;
					if (!(Precpred(Context, 9))) throw new FailedPredicateException(this, "Precpred(Context, 9)");
					State = 58;
					((ConditionContext)_localctx).op = TokenStream.Lt(1);
					_la = TokenStream.La(1);
					if ( !(_la==T__6 || _la==T__7) ) {
						((ConditionContext)_localctx).op = ErrorHandler.RecoverInline(this);
					}
					else {
						Consume();
					}
					State = 59;
					condition(10);
					}
					} 
				}
				State = 64;
				ErrorHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(TokenStream,4,Context);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			UnrollRecursionContexts(_parentctx);
		}
		return _localctx;
	}

	public class ExprContext : ParserRuleContext {
		public ITerminalNode PHONE() { return GetToken(terminal_grammarParser.PHONE, 0); }
		public ITerminalNode LETTER() { return GetToken(terminal_grammarParser.LETTER, 0); }
		public ITerminalNode VALUEWRITEONLY() { return GetToken(terminal_grammarParser.VALUEWRITEONLY, 0); }
		public ITerminalNode INT() { return GetToken(terminal_grammarParser.INT, 0); }
		public ExprContext[] expr() {
			return GetRuleContexts<ExprContext>();
		}
		public ExprContext expr(int i) {
			return GetRuleContext<ExprContext>(i);
		}
		public ExprContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_expr; } }
		public override void EnterRule(IParseTreeListener listener) {
			Iterminal_grammarListener typedListener = listener as Iterminal_grammarListener;
			if (typedListener != null) typedListener.EnterExpr(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			Iterminal_grammarListener typedListener = listener as Iterminal_grammarListener;
			if (typedListener != null) typedListener.ExitExpr(this);
		}
	}

	[RuleVersion(0)]
	public ExprContext expr() {
		return expr(0);
	}

	private ExprContext expr(int _p) {
		ParserRuleContext _parentctx = Context;
		int _parentState = State;
		ExprContext _localctx = new ExprContext(Context, _parentState);
		int _startState = 6;
		EnterRecursionRule(_localctx, 6, RULE_expr, _p);
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			{
			State = 74;
			switch (TokenStream.La(1)) {
			case T__17:
				{
				State = 66;
				Match(T__17);
				State = 67;
				Match(T__18);
				State = 68;
				Match(PHONE);
				State = 69;
				Match(T__19);
				State = 70;
				Match(LETTER);
				}
				break;
			case VALUEWRITEONLY:
				{
				State = 71;
				Match(VALUEWRITEONLY);
				State = 72;
				Match(T__18);
				State = 73;
				Match(INT);
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
			Context.stop = TokenStream.Lt(-1);
			State = 81;
			ErrorHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(TokenStream,6,Context);
			while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.InvalidAltNumber ) {
				if ( _alt==1 ) {
					if ( _parseListeners!=null )
						TriggerExitRuleEvent();
					{
					{
					_localctx = new ExprContext(_parentctx, _parentState);
					PushNewRecursionContext(_localctx, _startState, RULE_expr);
					State = 76;
					if (!(Precpred(Context, 3))) throw new FailedPredicateException(this, "Precpred(Context, 3)");
					State = 77;
					Match(T__6);
					State = 78;
					expr(4);
					}
					} 
				}
				State = 83;
				ErrorHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(TokenStream,6,Context);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			UnrollRecursionContexts(_parentctx);
		}
		return _localctx;
	}

	public override bool Sempred(RuleContext _localctx, int ruleIndex, int predIndex) {
		switch (ruleIndex) {
		case 2: return condition_sempred((ConditionContext)_localctx, predIndex);
		case 3: return expr_sempred((ExprContext)_localctx, predIndex);
		}
		return true;
	}
	private bool condition_sempred(ConditionContext _localctx, int predIndex) {
		switch (predIndex) {
		case 0: return Precpred(Context, 9);
		}
		return true;
	}
	private bool expr_sempred(ExprContext _localctx, int predIndex) {
		switch (predIndex) {
		case 1: return Precpred(Context, 3);
		}
		return true;
	}

	private static string _serializeATN() {
		StringBuilder sb = new StringBuilder();
		sb.Append("\x3\xAF6F\x8320\x479D\xB75C\x4880\x1605\x191C\xAB37\x3\x1DW\x4\x2\t\x2");
		sb.Append("\x4\x3\t\x3\x4\x4\t\x4\x4\x5\t\x5\x3\x2\x6\x2\f\n\x2\r\x2\xE\x2\r\x3\x2");
		sb.Append("\x3\x2\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x5\x3\x18\n\x3\x3\x3\x3\x3");
		sb.Append("\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x3\x5\x3\"\n\x3\x3\x4\x3\x4\x3\x4\x3");
		sb.Append("\x4\x3\x4\x3\x4\x3\x4\x3\x4\x3\x4\x3\x4\x3\x4\x3\x4\x3\x4\x3\x4\x3\x4");
		sb.Append("\x3\x4\x3\x4\x3\x4\x3\x4\x3\x4\x3\x4\x3\x4\x5\x4:\n\x4\x3\x4\x3\x4\x3");
		sb.Append("\x4\a\x4?\n\x4\f\x4\xE\x4\x42\v\x4\x3\x5\x3\x5\x3\x5\x3\x5\x3\x5\x3\x5");
		sb.Append("\x3\x5\x3\x5\x3\x5\x5\x5M\n\x5\x3\x5\x3\x5\x3\x5\a\x5R\n\x5\f\x5\xE\x5");
		sb.Append("U\v\x5\x3\x5\x2\x2\x4\x6\b\x6\x2\x2\x4\x2\x6\x2\b\x2\x2\x4\x3\x2\v\x10");
		sb.Append("\x3\x2\t\n_\x2\v\x3\x2\x2\x2\x4!\x3\x2\x2\x2\x6\x39\x3\x2\x2\x2\bL\x3");
		sb.Append("\x2\x2\x2\n\f\x5\x4\x3\x2\v\n\x3\x2\x2\x2\f\r\x3\x2\x2\x2\r\v\x3\x2\x2");
		sb.Append("\x2\r\xE\x3\x2\x2\x2\xE\xF\x3\x2\x2\x2\xF\x10\a\x2\x2\x3\x10\x3\x3\x2");
		sb.Append("\x2\x2\x11\x12\a\x3\x2\x2\x12\x13\x5\x6\x4\x2\x13\x14\a\x4\x2\x2\x14\x17");
		sb.Append("\x5\b\x5\x2\x15\x16\a\x5\x2\x2\x16\x18\x5\b\x5\x2\x17\x15\x3\x2\x2\x2");
		sb.Append("\x17\x18\x3\x2\x2\x2\x18\x19\x3\x2\x2\x2\x19\x1A\a\x6\x2\x2\x1A\"\x3\x2");
		sb.Append("\x2\x2\x1B\x1C\a\a\x2\x2\x1C\x1D\x5\x6\x4\x2\x1D\x1E\a\b\x2\x2\x1E\x1F");
		sb.Append("\x5\b\x5\x2\x1F \a\x6\x2\x2 \"\x3\x2\x2\x2!\x11\x3\x2\x2\x2!\x1B\x3\x2");
		sb.Append("\x2\x2\"\x5\x3\x2\x2\x2#$\b\x4\x1\x2$%\a\x17\x2\x2%&\t\x2\x2\x2&:\a\x1C");
		sb.Append("\x2\x2\'(\a\x11\x2\x2(:\a\x17\x2\x2):\a\x17\x2\x2*+\a\x1C\x2\x2+,\t\x2");
		sb.Append("\x2\x2,:\a\x17\x2\x2-.\a\x12\x2\x2./\x5\x6\x4\x2/\x30\a\x13\x2\x2\x30");
		sb.Append(":\x3\x2\x2\x2\x31\x32\a\x11\x2\x2\x32\x33\a\x12\x2\x2\x33\x34\x5\x6\x4");
		sb.Append("\x2\x34\x35\a\x13\x2\x2\x35:\x3\x2\x2\x2\x36\x37\a\x11\x2\x2\x37:\a\x19");
		sb.Append("\x2\x2\x38:\a\x19\x2\x2\x39#\x3\x2\x2\x2\x39\'\x3\x2\x2\x2\x39)\x3\x2");
		sb.Append("\x2\x2\x39*\x3\x2\x2\x2\x39-\x3\x2\x2\x2\x39\x31\x3\x2\x2\x2\x39\x36\x3");
		sb.Append("\x2\x2\x2\x39\x38\x3\x2\x2\x2:@\x3\x2\x2\x2;<\f\v\x2\x2<=\t\x3\x2\x2=");
		sb.Append("?\x5\x6\x4\f>;\x3\x2\x2\x2?\x42\x3\x2\x2\x2@>\x3\x2\x2\x2@\x41\x3\x2\x2");
		sb.Append("\x2\x41\a\x3\x2\x2\x2\x42@\x3\x2\x2\x2\x43\x44\b\x5\x1\x2\x44\x45\a\x14");
		sb.Append("\x2\x2\x45\x46\a\x15\x2\x2\x46G\a\x1A\x2\x2GH\a\x16\x2\x2HM\a\x1B\x2\x2");
		sb.Append("IJ\a\x18\x2\x2JK\a\x15\x2\x2KM\a\x1C\x2\x2L\x43\x3\x2\x2\x2LI\x3\x2\x2");
		sb.Append("\x2MS\x3\x2\x2\x2NO\f\x5\x2\x2OP\a\t\x2\x2PR\x5\b\x5\x6QN\x3\x2\x2\x2");
		sb.Append("RU\x3\x2\x2\x2SQ\x3\x2\x2\x2ST\x3\x2\x2\x2T\t\x3\x2\x2\x2US\x3\x2\x2\x2");
		sb.Append("\t\r\x17!\x39@LS");
		return sb.ToString();
	}

	private static string _serializedATN = _serializeATN();
	public static readonly ATN _ATN = new ATNDeserializer().Deserialize(_serializedATN.ToCharArray());
}
