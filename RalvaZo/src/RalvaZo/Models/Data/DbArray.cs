/*
 * Represents a database array reference in M (MUMPS) syntax such as ^G(1,"a"). It is held either
 * as a variable name plus index strings or as the full name text. Whichever form the constructor
 * did not receive is built lazily by the private Parse on first access. The static parser walks
 * the text with a position and a remaining length, and each Get...Length helper returns how many
 * characters one element spans. ParseIndices combines those lengths to split the parenthesised
 * index list. Equality, hashing and ToString all use Name.
 */
using RalvaZo.Models.Interface;
using RalvaZo.Models.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvaZo.Models.Data
{
    public class DbArray
    {
        /// <summary>
        /// Each backing field stays null until known; a getter that finds its field null runs Parse
        /// to fill it from the other form.
        /// </summary>
        string variableName;
        public string VariableName
        {
            get
            {
                if (variableName == null) Parse();
                return variableName;
            }
        }

        string[] indices;
        public string[] Indices
        {
            get
            {
                if (indices == null) Parse();
                return indices;
            }
        }

        string name;
        public string Name
        {
            get
            {
                if (name == null) Parse();
                return name;
            }
        }

        /// <summary>
        /// A null index sequence becomes an empty array; empty index strings are only rejected
        /// later, when Name is first built.
        /// </summary>
        public DbArray(string variableName, IEnumerable<string> indices)
        {
            variableName.ThrowIfNullOrEmpty("DbArrayVariableName");
            this.variableName = variableName;
            this.indices = indices?.ToArray() ?? StringUtil.EmptyStringArray;
        }

        /// <summary>
        /// The text is not checked for syntax here; errors surface when VariableName or Indices is
        /// first read.
        /// </summary>
        public DbArray(string name)
        {
            name.ThrowIfNullOrEmpty("DbArrayName");
            this.name = name;
        }

        void Parse()
        {
            if (name == null)
            {
                if (indices.IsNullOrEmpty())
                {
                    name = variableName;
                }
                else
                {
                    indices.Any(x => string.IsNullOrEmpty(x)).ThrowIfTrue(MsgCode.IsEmpty, "Indice");
                    // E.g. variable ^G with indices 1 and "a" gives ^G(1,"a").
                    name = variableName + "(" + string.Join(",", indices) + ")";
                }
            }
            else
            {
                Parse(name, out variableName, out indices);
            }
        }

        /// <summary>
        /// Returns a new instance with the extra indices after the existing ones and leaves this
        /// one unchanged, e.g. ^G(1) with 2 gives ^G(1,2).
        /// </summary>
        public DbArray AppendIndices(params string[] indices)
        {
            return new DbArray(VariableName, Indices.Concat(indices));
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            // Compares the Name text, so a name-built and a part-built instance are equal only
            // when their texts match exactly; null or another type gives false.
            return (obj as DbArray) is DbArray dbarr && object.Equals(Name, dbarr.Name);
        }

        public override int GetHashCode()
        {
            return 539060726 + EqualityComparer<string>.Default.GetHashCode(Name);
        }

        public static implicit operator string(DbArray dbarr) => dbarr.Name;
        public static implicit operator DbArray(string dbarrName) => new DbArray(dbarrName);

        /// <summary>
        /// Measures the variable name at pos: an optional ^, an optional bracketed part up to ],
        /// then % or a letter followed by letters, digits or %. E.g. ^ABC(1) yields 4, stopping at
        /// the (.
        /// </summary>
        static int GetDbVariableNameLength(string s, int pos, int len)
        {
            if (len < 1) throw MsgCode.MumpsVariableNameMissing.TryGetException();
            int pos1 = pos;
            if ('^' == s[pos])
            {
                ++pos;
                --len;
                if (len < 1) throw MsgCode.MumpsGlobalNameMissing.TryGetException();
            }
            if ('[' == s[pos])
            {
                int pos2 = s.IndexOf(']', pos);
                if (pos2 < pos) throw MsgCode.RightSquareBracketMissing.TryGetException();
                int index = pos;
                pos = pos2 + 1;
                len -= pos - index;
            }
            if ('%' != s[pos] && !s[pos].IsEnglishLetter())
            {
                throw MsgCode.MumpsVariableNameFirstCharInvalid.TryGetException();
            }
            // The pre-increments step past the first character, already checked above, and shrink
            // len to match.
            for (int index = ++pos + --len; pos < index; ++pos)
            {
                if (!s[pos].IsEnglishLetterOrArabicNumeral() && '%' != s[pos]) break;
            }
            return pos - pos1;
        }

        /// <summary>
        ///     M语言的 字符串常量 长度，失败返回 0
        /// </summary>
        /// <param name="s"></param>
        /// <param name="pos"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static int GetDbStringLength(string s, int pos, int len)
        {
            // A doubled quote inside the string is an escaped quote, so for "a""b"x it returns 6;
            // a string with no closing quote returns 0.
            if ('"' != s[pos]) return 0;
            var pos1 = pos;
            int index = pos++ + len--;
            while (pos < index)
            {
                if ('"' == s[pos++])
                {
                    if (index == pos || '"' != s[pos])
                    {
                        return pos - pos1;
                    }
                    ++pos;
                }
            }
            return 0;
        }

        /// <summary>
        ///     整数或者实数的长度，尽量返回最长的长度
        /// </summary>
        /// <param name="s"></param>
        /// <param name="pos"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        static int GetDbNumberLength(string s, int pos, int len)
        {
            // Counts digits with at most one decimal point, and a second point throws
            // DecimalPointMismatch. E.g. 12.5x yields 4, and a non-digit at pos yields 0.
            int pos1 = pos;
            int index = pos + len;
            bool flag = false;
            while (pos < index)
            {
                if (!s[pos].IsArabicNumeral())
                {
                    if ('.' != s[pos])
                    {
                        break;
                    }
                    else
                    {
                        if (flag) throw MsgCode.DecimalPointMismatch.TryGetException();
                        flag = true;
                    }
                }
                ++pos;
            }
            return pos - pos1;
        }

        /// <summary>
        ///     表达式函数 长度，失败返回 0
        /// </summary>
        /// <param name="s"></param>
        /// <param name="pos"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        static int GetDbFuncLength(string s, int pos, int len)
        {
            // Reads a $ followed by letters; without a following ( that is the whole length,
            // otherwise the comma-separated arguments and a closing ) are consumed too. E.g.
            // $P(x,1) yields 7.
            if ('$' != s[pos]) return 0;
            int index1 = pos + len;
            int pos1 = pos++;
            while (pos < index1 && s[pos].IsEnglishLetter())
            {
                ++pos;
            }
            if (pos == index1 || '(' != s[pos]) return pos - pos1;
            for (++pos; pos < index1; ++pos)
            {
                pos += GetDbArrayIndiceLength(s, pos, index1 - pos);
                if (',' != s[pos]) break;
            }
            if (')' != s[pos]) throw MsgCode.IsMismatched.TryGetException("')'");
            ++pos;
            return pos - pos1;
        }

        /// <summary>
        ///     GetDbArrayName的长度
        /// </summary>
        /// <param name="s"></param>
        /// <param name="pos"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        static int GetDbArrayNameLength(string s, int pos, int len)
        {
            string variableName;
            string[] indices;
            var pos1 = pos;
            // Measures a nested variable reference, including any index list of its own, by
            // running the full parser and taking how far pos moved.
            Parse(s, ref pos1, len, out variableName, out indices);
            return pos1 - pos;
        }

        /// <summary>
        ///     取数据库数组的下标长度
        /// </summary>
        /// <param name="s"></param>
        /// <param name="pos"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        static int GetDbArrayIndiceLength(string s, int pos, int len)
        {
            // The measurers are tried in order, and First stops at the first positive length, so a
            // number is preferred over a name; the variable-name measurer throws on text it cannot
            // read instead of returning 0.
            int length = new Func<int>[]
            {
                () => GetDbNumberLength(s, pos, len),
                () => GetDbStringLength(s, pos, len),
                () => GetDbFuncLength(s, pos, len),
                () => GetDbArrayNameLength(s, pos, len)
            }.Select(x => x()).First(x => 0 < x);
            pos += length;
            len -= length;
            // An underscore joins further pieces into one index, e.g. "a"_1 yields 5.
            if (0 < len && '_' == s[pos])
            {
                return 1 + length + GetDbArrayIndiceLength(s, ++pos, --len);
            }
            return length;
        }

        /// <summary>
        ///     取得数据库数组的所有下标
        /// </summary>
        /// <param name="s"></param>
        /// <param name="pos">开始位置</param>
        /// <param name="len">包含结尾字符')'的长度</param>
        /// <param name="indices"></param>
        static void ParseIndices(string s, ref int pos, int len, out string[] indices)
        {
            // Without an opening ( there are no indices and pos stays put.
            if (1 > len || '(' != s[pos])
            {
                indices = StringUtil.EmptyStringArray;
                return;
            }
            var index1 = pos++ + len--;
            int length = 0;
            bool isFull = false;
            bool isNeedComma = false;
            bool isError = false;
            var list = new List<string>();
            while (pos < index1)
            {
                if (')' == s[pos])
                {
                    isFull = true;
                    ++pos;
                    --len;
                    break;
                }
                // After each index, a comma must come before the next one; anything else throws.
                if (isNeedComma)
                {
                    if (',' != s[pos])
                        throw MsgCode.MumpsArrayIndiceCommaMissging.TryGetException();
                    ++pos;
                    --len;
                    isNeedComma = false;
                }
                if (isError) break;
                length = GetDbArrayIndiceLength(s, pos, len);
                if (1 > length)
                {
                    ++pos;
                    --len;
                    isError = true;
                    break;
                }
                list.Add(s.Substring(pos, length));
                pos += length;
                len -= length;
                isNeedComma = true;
            }
            // Reaching the end without a ) throws, e.g. for ^G(1,2, while ^G() gives no indices.
            if (!isFull)
                throw MsgCode.IsMismatched.TryGetException("')'");
            indices = list.ToArray();
        }

        /// <summary>
        ///     解析 数据库数组名
        /// </summary>
        /// <param name="s"></param>
        /// <param name="pos">开始位置</param>
        /// <param name="len">长度</param>
        /// <param name="variableName"></param>
        /// <param name="indices"></param>
        static void Parse(string s, ref int pos, int len, out string variableName, out string[] indices)
        {
            int length = GetDbVariableNameLength(s, pos, len);
            if (length > len) throw MsgCode.DebugFoundBug.TryGetException();
            if (1 > length) throw MsgCode.MumpsVariableNameMissing.TryGetException();
            // Reuses the input string itself when the name spans all of it.
            variableName = pos == 0 && length == s.Length ? s : s.Substring(pos, length);
            pos += length;
            ParseIndices(s, ref pos, len - length, out indices);
        }

        /// <summary>
        ///     解析 数据库数组名
        /// </summary>
        /// <param name="dbArrayName"></param>
        /// <param name="variableName"></param>
        /// <param name="indices"></param>
        public static void Parse(string dbArrayName, out string variableName, out string[] indices)
        {
            // E.g. ^G(1,"a") gives variable name ^G and the indices 1 and "a".
            int pos = 0;
            Parse(dbArrayName, ref pos, dbArrayName.Length, out variableName, out indices);
        }
    }

    /// <summary>
    /// 简单字符数组
    /// </summary>
    public class DbArrayItem : IIndex
    {
        public int Index { get; }
        public string Indice { get; }
        public string Value { get; }

        public DbArrayItem(int index, string indice, string value)
        {
            Index = index;
            Indice = indice;
            Value = value;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
