// Stand-in for NVelocity, used by Web/Lib/TemplateHelper.cs: the values templates work on: lookup of $a.b (DataRow
// column, dictionary key, property, field, indexer), method calls with converted arguments, truth and comparisons.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace NVelocity
{
    internal static class Value
    {
        public static string Str(object v)
        {
            return v == null ? null : v as string ?? Convert.ToString(v, CultureInfo.CurrentCulture);
        }

        /// <summary>null, DBNull and false are false; any other value is true.</summary>
        public static bool Truth(object v)
        {
            return v != null && !(v is DBNull) && !(v is bool && !(bool)v);
        }

        private static bool IsNum(object v)
        {
            return v is int || v is long || v is short || v is byte || v is sbyte || v is ushort || v is uint || v is ulong
                || v is decimal || v is double || v is float;
        }

        /// <summary>A number, or a string holding one.</summary>
        private static bool Num(object v, out decimal d)
        {
            d = 0;
            if (!IsNum(v))
            {
                return v is string s && decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
            }
            try
            {
                d = Convert.ToDecimal(v, CultureInfo.InvariantCulture);
                return true;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        /// <summary>== != &lt; &lt;= &gt; &gt;=: numbers (or a number and a numeric string) by value, values of one type by
        /// CompareTo/Equals, others by their text; null equals only null and is neither less nor greater.</summary>
        public static bool Compare(string op, object x, object y)
        {
            decimal a, b;
            int? k;
            if (x == null || y == null)
            {
                k = x == y ? 0 : (int?)null;
            }
            else if (Num(x, out a) & Num(y, out b) && (IsNum(x) || IsNum(y)))
            {
                k = a.CompareTo(b);
            }
            else if (x.GetType() != y.GetType())
            {
                k = string.CompareOrdinal(Str(x), Str(y));
            }
            else
            {
                k = x is IComparable cx ? cx.CompareTo(y) : x.Equals(y) ? 0 : (int?)null;
            }
            switch (op)
            {
                case "==":
                    return k == 0;
                case "!=":
                    return k != 0;
                case "<":
                    return k < 0;
                case "<=":
                    return k <= 0;
                case ">":
                    return k > 0;
                default:
                    return k >= 0;
            }
        }

        /// <summary>$o.name: a DataRow column, a dictionary key, a public property or field (exact case first), else the indexer.</summary>
        public static object Prop(object o, string name)
        {
            if (o is DataRow row && row.Table.Columns.Contains(name))
            {
                return row[name];
            }
            if (o is IDictionary d && d.Contains(name))
            {
                return d[name];
            }
            MemberInfo m = Member(o.GetType(), name);
            if (m is PropertyInfo p)
            {
                return p.GetValue(o, null);
            }
            if (m is FieldInfo f)
            {
                return f.GetValue(o);
            }
            return Index(o, name);
        }

        public static object Index(object o, object key)
        {
            try
            {
                return o is Array a ? a.GetValue(Convert.ToInt32(key, CultureInfo.InvariantCulture)) : Call(o, "get_Item", new[] { key }, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static MemberInfo Member(Type t, string name)
        {
            MemberInfo[] all = t.GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m is FieldInfo || m is PropertyInfo p && p.GetGetMethod() != null && p.GetIndexParameters().Length == 0).ToArray();
            return all.FirstOrDefault(m => m.Name == name)
                ?? all.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Calls the public method (exact case preferred) whose parameters take the arguments with the fewest conversions.</summary>
        public static object Call(object o, string name, object[] args, string raw)
        {
            MethodInfo best = null;
            object[] bestArgs = null;
            int bestCost = int.MaxValue;
            foreach (MethodInfo m in o.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length || m.ContainsGenericParameters || !string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                int cost = m.Name == name ? 0 : 100;
                var conv = new object[args.Length];
                for (int i = 0; i < ps.Length && cost >= 0; i++)
                {
                    int c = Conv(args[i], ps[i].ParameterType, out conv[i]);
                    cost = c < 0 ? -1 : cost + c;
                }
                if (cost >= 0 && cost < bestCost)
                {
                    best = m;
                    bestArgs = conv;
                    bestCost = cost;
                }
            }
            if (best == null)
            {
                return null;
            }
            try
            {
                object v = best.Invoke(best.IsStatic ? null : o, bestArgs);
                return v == null && best.ReturnType == typeof(void) ? "" : v;
            }
            catch (TargetInvocationException e)
            {
                throw new InvalidOperationException("Invocation of method '" + name + "' in " + raw + " threw " + e.InnerException.Message, e.InnerException);
            }
        }

        /// <summary>0: taken as is, 1: converted, -1: does not fit.</summary>
        private static int Conv(object a, Type t, out object r)
        {
            r = a;
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            if (a == null)
            {
                return !t.IsValueType || u != t ? 0 : -1;
            }
            if (t.IsInstanceOfType(a))
            {
                return 0;
            }
            try
            {
                if (a is IConvertible && (u.IsPrimitive || u == typeof(decimal) || u == typeof(string) || u == typeof(DateTime)))
                {
                    r = Convert.ChangeType(a, u, CultureInfo.InvariantCulture);
                    return 1;
                }
            }
            catch (Exception)
            {
            }
            return -1;
        }
    }
}
