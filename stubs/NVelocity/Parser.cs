// Stand-in for NVelocity, used by Web/Lib/TemplateHelper.cs: compiles Velocity template text (references,
// #if/#elseif/#else/#end, #foreach, #set, ## and #* *# comments) into delegates writing the merged text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using NVelocity.Context;

namespace NVelocity
{
    using Expr = Func<IContext, object>;
    using Node = Action<IContext, TextWriter>;

    internal class ParseError : Exception
    {
        public ParseError(string message) : base(message)
        {
        }
    }

    internal class Parser
    {
        private static readonly string[] Directives = { "if", "elseif", "else", "end", "foreach", "set" };
        private static readonly string[][] Ops = { new[] { "||" }, new[] { "&&" }, new[] { "==", "!=", "<=", ">=", "<", ">" } };
        private readonly string s, name;
        private readonly App.VelocityEngine engine;
        private int p;
        private Expr elseifArg;

        public Parser(string text, string name, App.VelocityEngine engine)
        {
            s = text;
            this.name = name;
            this.engine = engine;
        }

        public Node Parse()
        {
            string term;
            Node n = Block(out term);
            if (term != null)
            {
                throw Error("#" + term + " without #if or #foreach");
            }
            return n;
        }

        /// <summary>Everything up to the end of the text or up to #elseif/#else/#end (returned in term).</summary>
        private Node Block(out string term)
        {
            var nodes = new List<Node>();
            var text = new StringBuilder();
            term = null;
            while (p < s.Length && term == null)
            {
                int start = p;
                string raw = null, d;
                Expr r = s[p] == '$' ? TryRef(out raw) : null;
                if (r != null)
                {
                    Flush(nodes, text);
                    nodes.Add((c, w) => w.Write(Value.Str(r(c)) ?? (raw[1] == '!' ? "" : raw)));
                }
                else if (s[p] == '#' && At(p + 1) == '#')
                {
                    int e = s.IndexOf('\n', p);
                    p = e < 0 ? s.Length : e + 1;
                }
                else if (s[p] == '#' && At(p + 1) == '*')
                {
                    int e = s.IndexOf("*#", p + 2, StringComparison.Ordinal);
                    p = e < 0 ? throw Error("#* without *#") : e + 2;
                }
                else if (s[p] == '#' && (d = DirectiveName()) != null)
                {
                    Node n = Directive(d, start, text, out term);
                    Flush(nodes, text);
                    if (n != null)
                    {
                        nodes.Add(n);
                    }
                }
                else
                {
                    p = start;
                    text.Append(s[p++]);
                }
            }
            Flush(nodes, text);
            return (c, w) =>
            {
                foreach (Node n in nodes)
                {
                    n(c, w);
                }
            };
        }

        private static void Flush(List<Node> nodes, StringBuilder text)
        {
            string t = text.ToString();
            text.Length = 0;
            if (t.Length > 0)
            {
                nodes.Add((c, w) => w.Write(t));
            }
        }

        private string DirectiveName()
        {
            bool brace = At(++p) == '{';
            int st = brace ? ++p : p;
            while (At(p) >= 'a' && At(p) <= 'z' || At(p) >= 'A' && At(p) <= 'Z')
            {
                p++;
            }
            string d = s.Substring(st, p - st);
            return (!brace || At(p++) == '}') && Directives.Contains(d) ? d : null;
        }

        private Node Directive(string d, int start, StringBuilder text, out string term)
        {
            term = null;
            Expr arg = null;
            string raw = null, target = null;
            if (d == "if" || d == "elseif")
            {
                Expect('(');
                arg = Binary(0);
                Expect(')');
            }
            else if (d == "foreach" || d == "set")
            {
                Expect('(');
                Ws();
                target = At(p) == '$' && TryRef(out raw) != null ? raw.Trim('$', '!', '{', '}') : null;
                if (target == null || !IsName(target) || (d == "foreach" ? !Word("in") : !Eat("=")))
                {
                    throw Error(d == "set" ? "#set takes ($name = value)" : "#foreach takes ($name in list)");
                }
                arg = Binary(0);
                Expect(')');
            }
            Gobble(start, text);
            switch (d)
            {
                case "elseif":
                case "else":
                case "end":
                    term = d;
                    elseifArg = arg;
                    return null;
                case "set":
                    // as in Velocity 1.x, a null value leaves the variable as it was
                    return (c, w) => c.Put(target, arg(c) ?? c.Get(target));
                case "foreach":
                    Node body = Block(out term);
                    if (term != "end")
                    {
                        throw Error("#foreach without #end");
                    }
                    term = null;
                    return (c, w) => Loop(c, w, target, arg(c), body);
            }
            var conds = new List<Expr>();
            var bodies = new List<Node>();
            string t = "elseif";
            while (t == "elseif")
            {
                conds.Add(arg);
                bodies.Add(Block(out t));
                arg = elseifArg;
            }
            if (t == "else")
            {
                conds.Add(c => true);
                bodies.Add(Block(out t));
                t = t == "end" ? t : null;
            }
            if (t != "end")
            {
                throw Error("#if without #end");
            }
            return (c, w) =>
            {
                int i = conds.FindIndex(e => Value.Truth(e(c)));
                if (i >= 0)
                {
                    bodies[i](c, w);
                }
            };
        }

        /// <summary>#foreach over any IEnumerable (a DataTable's rows, a dictionary's values), counting in $velocityCount from 1.</summary>
        private static void Loop(IContext c, TextWriter w, string var, object src, Node body)
        {
            IEnumerable items = src is DataTable t ? t.Rows : src is IDictionary d ? d.Values : src is string ? null : src as IEnumerable;
            object oldVar = c.Get(var), oldCount = c.Get("velocityCount");
            int i = 0;
            foreach (object item in items ?? new object[0])
            {
                c.Put(var, item);
                c.Put("velocityCount", ++i);
                body(c, w);
            }
            c.Put(var, oldVar);
            c.Put("velocityCount", oldCount);
        }

        /// <summary>A directive alone on its line takes the line with it (indentation and line break).</summary>
        private void Gobble(int start, StringBuilder text)
        {
            int b = start, e = p;
            while (b > 0 && (s[b - 1] == ' ' || s[b - 1] == '\t'))
            {
                b--;
            }
            while (At(e) == ' ' || At(e) == '\t' || At(e) == '\r')
            {
                e++;
            }
            if ((b == 0 || s[b - 1] == '\n') && (e == s.Length || s[e] == '\n'))
            {
                p = Math.Min(e + 1, s.Length);
                text.Length -= Math.Min(start - b, text.Length);
            }
        }

        /// <summary>A reference ($a, $!a, ${a}, $a.b, $a.m(x, y)) at p, or null (p unchanged) when there is none.</summary>
        private Expr TryRef(out string raw)
        {
            int start = p, q = At(p + 1) == '!' ? p + 2 : p + 1;
            bool brace = At(q) == '{';
            raw = null;
            if (!IsIdStart(At(brace ? ++q : q)))
            {
                return null;
            }
            p = q;
            string root = Ident(), text = null;
            var chain = new List<Func<object, IContext, object>>();
            while (At(p) == '.' && IsIdStart(At(p + 1)))
            {
                int save = p++;
                string member = Ident();
                List<Expr> args = null;
                try
                {
                    if (At(p) == '(')
                    {
                        p++;
                        args = new List<Expr>();
                        if (!Eat(")"))
                        {
                            do
                            {
                                args.Add(Binary(0));
                            }
                            while (Eat(","));
                            Expect(')');
                        }
                    }
                }
                catch (ParseError)
                {
                    p = save;
                    break;
                }
                chain.Add(args == null ? (o, c) => Value.Prop(o, member)
                    : (Func<object, IContext, object>)((o, c) => Value.Call(o, member, args.Select(a => a(c)).ToArray(), text)));
            }
            if (brace && At(p++) != '}')
            {
                p = start;
                return null;
            }
            raw = text = s.Substring(start, p - start);
            return c => chain.Aggregate(c.Get(root), (v, f) => v == null ? null : f(v, c));
        }

        private Expr Binary(int level)
        {
            if (level == Ops.Length)
            {
                return Unary();
            }
            Expr a = Binary(level + 1);
            for (string found; (found = Ops[level].FirstOrDefault(Eat)) != null; )
            {
                string op = found;
                Expr x = a, y = Binary(level + 1);
                a = op == "||" ? c => Value.Truth(x(c)) || Value.Truth(y(c))
                    : op == "&&" ? c => Value.Truth(x(c)) && Value.Truth(y(c))
                    : (Expr)(c => Value.Compare(op, x(c), y(c)));
            }
            return a;
        }

        private Expr Unary()
        {
            string raw;
            if (Eat("!"))
            {
                Expr e = Unary();
                return c => !Value.Truth(e(c));
            }
            Ws();
            char q = At(p);
            if (q == '(')
            {
                p++;
                Expr e = Binary(0);
                Expect(')');
                return e;
            }
            if (q == '$')
            {
                return TryRef(out raw) ?? throw Error("bad reference");
            }
            if (q == '"' || q == '\'')
            {
                var sb = new StringBuilder();
                p++;
                while (true)
                {
                    if (p >= s.Length)
                    {
                        throw Error("string without closing " + q);
                    }
                    if (s[p] == q && At(++p) != q)
                    {
                        break;
                    }
                    sb.Append(s[p++]);
                }
                string t = sb.ToString();
                Node n = q == '"' && t.IndexOfAny(new[] { '$', '#' }) >= 0 ? new Parser(t, name, engine).Parse() : null;
                return n == null ? (Expr)(c => t) : c =>
                {
                    var w = new StringWriter();
                    n(c, w);
                    return w.ToString();
                };
            }
            if (Word("true") || Word("false"))
            {
                bool b = s.Substring(p - 4, 4) == "true";
                return c => b;
            }
            if (Word("null"))
            {
                return c => null;
            }
            int st = p;
            while (At(p) >= '0' && At(p) <= '9' || At(p) == '-' && p == st || At(p) == '.' && char.IsDigit(At(p + 1)))
            {
                p++;
            }
            string num = s.Substring(st, p - st);
            if (int.TryParse(num, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int i))
            {
                return c => i;
            }
            if (double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out double f))
            {
                return c => f;
            }
            throw Error("unexpected '" + q + "'");
        }

        private string Ident()
        {
            int st = p;
            while (IsIdStart(At(p)) || char.IsDigit(At(p)))
            {
                p++;
            }
            return s.Substring(st, p - st);
        }

        private static bool IsIdStart(char c)
        {
            return char.IsLetter(c) || c == '_';
        }

        private static bool IsName(string n)
        {
            return n.All(c => IsIdStart(c) || char.IsDigit(c));
        }

        private char At(int i)
        {
            return i < s.Length ? s[i] : '\0';
        }

        private void Ws()
        {
            while (p < s.Length && char.IsWhiteSpace(s[p]))
            {
                p++;
            }
        }

        /// <summary>Skips white space and t; p stays where it was when t is not there.</summary>
        private bool Eat(string t)
        {
            int save = p;
            Ws();
            bool ok = string.CompareOrdinal(s, p, t, 0, t.Length) == 0;
            p = ok ? p + t.Length : save;
            return ok;
        }

        private bool Word(string w)
        {
            int save = p;
            if (Eat(w) && !IsIdStart(At(p)) && !char.IsDigit(At(p)))
            {
                return true;
            }
            p = save;
            return false;
        }

        private void Expect(char c)
        {
            if (!Eat(c.ToString()))
            {
                throw Error("expected '" + c + "'");
            }
        }

        private Exception Error(string message)
        {
            int line = 1 + s.Take(p).Count(c => c == '\n');
            return new ParseError(name + " line " + line + ": " + message);
        }
    }
}
