/*
 * Compiles a space-separated infix formula into the bytes WriteToStream stores.
 * ConvertFormulaStringToArray first reorders the tokens into prefix order. ConvertFormulaToBytes
 * then writes a leading 0x01 and one byte per token: X followed by a digit gives that digit, a
 * constant 0..127 gives its value + 128, and an operator gives its Calculation value + 8. Every
 * token lookup goes through TokenToCalculation, and Priorities sets how tightly each operator
 * binds during reordering.
 */
namespace Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions
{
    using System.Collections.Generic;

    internal static class MathParser4
    {
        #region Constants

        /// <summary>
        /// Always the first byte of an encoded formula.
        /// </summary>
        private static readonly byte NumPushToken = 0x01;

        /// <summary>
        /// Numbers 0..127 are stored as value + 128, so 5 becomes 133; a bigger one has no code.
        /// </summary>
        private const byte NumberOffset = 128;

        /// <summary>
        /// Added to an operator's Calculation value, so Plus (16) becomes 24 and LogicalOr (1)
        /// becomes 9; operator codes therefore run 9..27, below the constant codes from 128.
        /// </summary>
        private const byte CalcOffset = 8;

        /// <summary>
        /// A larger number binds tighter. Number's 0 is also what operands and parentheses get,
        /// which lets IsHigherPriority treat ")" as a floor.
        /// </summary>
        private static readonly Dictionary<Calculation, byte> Priorities = new Dictionary<Calculation, byte>
                                                                               {
                                                                                   { Calculation.Number, 0 },
                                                                                   { Calculation.LogicalOr, 1 },
                                                                                   { Calculation.LogicalAnd, 2 },
                                                                                   { Calculation.BinaryOr, 3 },
                                                                                   { Calculation.BinaryXor, 4 },
                                                                                   { Calculation.BinaryAnd, 5 },
                                                                                   { Calculation.Equal, 6 },
                                                                                   { Calculation.NotEqual, 6 },
                                                                                   { Calculation.Smaller, 7 },
                                                                                   { Calculation.Bigger, 7 },
                                                                                   { Calculation.SmallEqualThan, 7 },
                                                                                   { Calculation.BigEqualThan, 7 },
                                                                                   { Calculation.ShiftLeft, 8 },
                                                                                   { Calculation.ShiftRight, 8 },
                                                                                   { Calculation.Plus, 9 },
                                                                                   { Calculation.Minus, 9 },
                                                                                   { Calculation.Multiply, 10 },
                                                                                   { Calculation.Divide, 10 },
                                                                                   { Calculation.Power, 11 },
                                                                                   { Calculation.Modulo, 11 }
                                                                               };

        #endregion

        #region Nested types

        /// <summary>
        /// These byte values are stored: ConvertFormulaToBytes writes value + CalcOffset, so
        /// renumbering changes the encoded formulas.
        /// </summary>
        private enum Calculation : byte
        {
            Number = 0,
            LogicalOr = 1,
            LogicalAnd = 2,
            Power = 3,
            Modulo = 4,
            BinaryOr = 5,
            BinaryXor = 6,
            BinaryAnd = 7,
            Equal = 8,
            NotEqual = 9,
            Smaller = 10,
            Bigger = 11,
            SmallEqualThan = 12,
            BigEqualThan = 13,
            ShiftLeft = 14,
            ShiftRight = 15,
            Plus = 16,
            Minus = 17,
            Multiply = 18,
            Divide = 19
        }

        #endregion

        #region Methods

        /// <summary>
        /// Encodes tokens already in prefix order, one byte each. For example, ["*", "X1", "2"]
        /// gives 1, 26, 1, 130. A token that is not a variable, a byte-sized number or a known
        /// operator adds nothing.
        /// </summary>
        public static byte[] ConvertFormulaToBytes(string[] array)
        {
            var bytes = new List<byte>(array.Length + 1) { NumPushToken };

            foreach (var token in array)
            {
                // variable
                if (token.StartsWith("X"))
                {
                    // The character after X is read as a digit, so "X3" gives 3.
                    byte val = (byte)System.Char.GetNumericValue(token[1]);
                    bytes.Add(val);
                }
                else
                {
                    // number
                    byte numVal;
                    if (byte.TryParse(token, out numVal))
                    {
                        // Past 127 the code would wrap into the variable and operator codes.
                        if (numVal >= NumberOffset)
                            throw new System.ArgumentOutOfRangeException(nameof(array), token, "A formula constant must be 0..127");
                        bytes.Add((byte)(numVal + NumberOffset));
                    }

                    // A number token maps to Calculation.Number here, so it adds no second byte.
                    var calc = TokenToCalculation(token);

                    if (calc != Calculation.Number)
                    {
                        bytes.Add((byte)((byte)calc + CalcOffset));
                    }
                }
            }

            return bytes.ToArray();
        }

        /// <summary>
        /// Reorders infix tokens into prefix order with a shunting-yard pass run right to left.
        /// Wrapping the tokens in "(" and ")" puts ")" at the stack bottom as a sentinel and makes
        /// the final "(" flush every pending operator. Operands and operators reach the output
        /// stack in reverse prefix order, and ToArray, which lists from the top, turns them around.
        /// Example: "2 * 3 + 4" pushes 4, 3, 2, *, + and returns + * 2 3 4.
        /// </summary>
        public static string[] ConvertFormulaStringToArray(string[] array)
        {
            string[] marked = new string[array.Length + 2];

            marked[0] = "(";
            System.Array.Copy(array, 0, marked, 1, array.Length);
            marked[array.Length + 1] = ")";

            Stack<string> operatorStack = new Stack<string>();
            Stack<string> outputStack = new Stack<string>();



            // Scanning right to left, ")" opens a group and "(" closes it.
            for (int index = marked.Length - 1; index >= 0; index--)
            {
                string value = marked[index];

                if (value == null)
                {
                    continue;
                }

                // Case 1 : i is number or variable - push to out
                if (!IsOperator(value) && value != ")" && value != "(")
                {
                    outputStack.Push(value);
                }
                    // Case 5 : i is left parenthesis - push to stack
                else if (value == ")")
                {
                    operatorStack.Push(value);
                }
                    // Case 3 : i is operator 
                else if (IsOperator(value))
                {
                    // If first or top of stack is not operator
                    if (operatorStack.Count == 0 || !IsOperator(operatorStack.Peek()) || IsHigherPriority(value, operatorStack.Peek()))
                    {
                        // Equal priority also pushes, which keeps same-level operators
                        // left-associative: "8 - 3 - 2" becomes - - 8 3 2, that is (8 - 3) - 2.
                        operatorStack.Push(value);
                    }
                        // if top of stack is operator and i is lower
                    else
                    {
                        // Pops operators that bind tighter to the output; it stops at one of lower
                        // or equal priority or at ")", whose priority 0 ends the loop before the
                        // stack can empty.
                        do
                        {
                            // Stack is empty then break
                            if (operatorStack.Count == 0)
                                break;

                            string val = operatorStack.Pop();

                            if (IsOperator(val))
                            {
                                outputStack.Push(val);
                            }
                        } while (!IsHigherPriority(value, operatorStack.Peek()));

                        // Push val to operator
                        operatorStack.Push(value);
                    }
                }
                    // Case 4 : i is right parenthesis
                else if (value == "(")
                {
                    // pop from operator stack to output until ( found
                    do
                    {
                        // Stack is empty then break
                        if (operatorStack.Count == 0)
                            break;

                        // The matching ")" is popped and dropped, since only operators go to the
                        // output.
                        value = operatorStack.Pop();

                        if (IsOperator(value))
                            outputStack.Push(value);
                    } while (value != ")");
                }
            }

            return outputStack.ToArray();
        }

        private static Calculation TokenToCalculation(string token)
        {
            switch (token)
            {
                case "+":
                    return Calculation.Plus;

                case "-":
                    return Calculation.Minus;

                case "/":
                    return Calculation.Divide;

                case "*":
                    return Calculation.Multiply;

                case "^":
                    return Calculation.Power;

                case "=":
                    return Calculation.Equal;

                case "<":
                    return Calculation.Smaller;

                case ">":
                    return Calculation.Bigger;

                case "!=":
                    return Calculation.NotEqual;

                case ">=":
                    return Calculation.BigEqualThan;

                case "<=":
                    return Calculation.SmallEqualThan;

                case "&":
                    return Calculation.BinaryAnd;

                case "&&":
                    return Calculation.LogicalAnd;

                case "|":
                    return Calculation.BinaryOr;

                case "||":
                    return Calculation.LogicalOr;

                default:
                    return Calculation.Number;
            }
        }

        private static bool IsOperator(string token)
        {
            return TokenToCalculation(token) != Calculation.Number;
        }

        /// <summary>
        /// True when token binds at least as tightly as otherToken; anything that is not an
        /// operator, parentheses included, counts as priority 0.
        /// </summary>
        private static bool IsHigherPriority(string token, string otherToken)
        {
            Calculation first = TokenToCalculation(token);
            Calculation second = TokenToCalculation(otherToken);

            byte p1 = Priorities[first];
            byte p2 = Priorities[second];

            return p1 >= p2;
        }

        #endregion

    }
}
