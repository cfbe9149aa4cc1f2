// The logic-script grammar. The parser rules and the literal and symbolic token names are those of
// terminal_grammarParser.cs (its rule states included); the lexer rules say how each symbolic token
// is written. terminal_grammarLexer.cs and the parser's serialized ATN are made from this file by
// the ANTLR tool of Antlr4.CodeGenerator 4.6.6 (-Dlanguage=CSharp_v4_5).
grammar terminal_grammar;

prog
    : command+ EOF
    ;

command
    : 'if' condition 'then' expr ('else' expr)? ';'
    | 'while' condition 'do' expr ';'
    ;

condition
    : condition op=('&' | '|') condition
    | VALUEREADONLY op=('==' | '>' | '<' | '>=' | '<=' | '!=') INT
    | '!' VALUEREADONLY
    | VALUEREADONLY
    | INT op=('==' | '>' | '<' | '>=' | '<=' | '!=') VALUEREADONLY
    | '(' condition ')'
    | '!' '(' condition ')'
    | '!' BOOL
    | BOOL
    ;

expr
    : expr '&' expr
    | 'sms' '=' PHONE ',' LETTER
    | VALUEWRITEONLY '=' INT
    ;

VALUEREADONLY : 'in' [0-9]+ ;
VALUEWRITEONLY : 'out' [0-9]+ ;
BOOL : 'true' | 'false' ;
PHONE : '+' [0-9]+ ;
LETTER : '"' ~["\r\n]* '"' ;
INT : [0-9]+ ;
WS : [ \t\r\n]+ -> skip ;
