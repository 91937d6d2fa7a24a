using System;
using System.Collections.Generic;
using System.Linq;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Database
{
    /// <summary>
    /// 產生 Mumps 語言資料庫指令的幫助類別
    /// <para>K 移除節點，W 輸出，G 取值，S 設定</para>
    /// </summary>
    [System.Obsolete("deprecated, use PieceSplitter or DbArray or DbItemsSource")]
    public class Mumps
    {
        /// <summary>
        /// 公司內部一般分隔字符連接為 "§"
        /// </summary>
        public const Char cSplitterUnit = '§';
        
        /// <summary>
        /// 公司內部陣列分隔字符 "ÿ"
        /// </summary>
        public const Char cSplitterUnitArray = 'ÿ';
        
        /// <summary>
        /// 字串分隔字符，內部語法為 "$C(127)"，字串連接則為 ",$C(127),"
        /// </summary>
        public const Char cSplitterString = (Char)127;
        
        /// <summary>
        /// 字串陣列分隔字符 內部語法為 "$C(27)"，字串連接則為 ",$C(27),"
        /// </summary>
        public const Char cSplitterStringArray = (Char)27;

        /// <summary>
        /// 字串陣列之陣列分隔字符 內部語法為 "$C(8)"，字串連接則為 ",$C(8),"
        /// </summary>
        public const Char cSplitterStringArrayArray = (Char)8;

        /// <summary>
        /// 標記一參數值不可被參數處理器加上引號
        /// </summary>
        public const string cTokenKeepOrg = "##";

        /// <summary>
        /// 一般分隔字符的 Mumps 表示式 "$C(167)"
        /// </summary>
        public static readonly string cQuotSplitterUnit = "$C(167)";

        /// <summary>
        /// 字串分隔字符的 Mumps 表示式 "$C(127)"
        /// </summary>
        public static readonly string cQuotSplitterString = "$C(127)";

        /// <summary>
        /// 字串陣列分隔字符的 Mumps 表示式 "$C(27)"
        /// </summary>
        public static readonly string cQuotSplitterStringArray = "$C(27)";

        /// <summary>
        /// 分隔資料用的 Mumps 語法表示式  
        /// </summary>
        public static readonly String cCommaSplitterString = ',' + cQuotSplitterString + ',';

        /// <summary>
        /// 預設實例
        /// </summary>
        public static readonly Mumps Instance = new Mumps();

        /// <summary>
        /// K v
        /// </summary>
        /// <param name="v">要移除的節點</param>
        public String K(String v) { return "K " + v; }

        /// <summary>
        /// W v
        /// </summary>
        /// <param name="v">輸出變數</param>
        public string W(string v) { return "W " + v; }
        /// <summary>
        /// W x1,x2,...xn
        /// </summary>
        /// <param name="vs">輸出變數</param>
        public string W(IEnumerable<string> vs) { return W(string.Join(",", vs)); }

        /// <summary>
        /// W $G(v)
        /// </summary>
        /// <param name="v">待取值的表達式</param>
        public string G(string v) { return W("$G(" + v + ")"); }
        /// <summary>
        /// W $G(x1),$G(x2),...$G(xn)
        /// </summary>
        /// <param name="vs">多個待取值的表達式</param>
        public string G(IEnumerable<string> vs) { return W(vs.Select(x => "$G(" + x + ")")); }
        
        /// <summary>
        /// S kv
        /// </summary>
        /// <param name="kv">設定表達式</param>
        public string S(string kv) { return "S " + kv; }
        /// <summary>
        /// S v=0
        /// </summary>
        /// <param name="v">被設定的單位值</param>
        /// <param name="iv">數值</param>
        public string S(string v, int iv) { return S(string.Format("{0}={1}", v, iv)); }
        /// <summary>
        /// S v="0.0"
        /// </summary>
        /// <param name="v">被設定的單位值</param>
        /// <param name="dv">數值</param>
        public string S(string v, double dv) { return S(string.Format("{0}=\"{1}\"", v, dv)); }
        /// <summary>
        /// S v="x"
        /// </summary>
        /// <param name="v">被設定的單位值</param>
        /// <param name="sv">數值</param>
        public string S(string v, string sv) { return S(v + "=\"" + sv + "\""); }

        /// <summary>
        /// S x,y,...z
        /// </summary>
        /// <param name="kv">設定值清單</param>
        public string S(IEnumerable<string> kv) { return S(string.Join(",", kv)); }

        /// <summary>
        /// 將指令中以雙引號括起的分隔字符 "x" 替換為 $C(n) 表示式
        /// </summary>
        /// <param name="cmd">資料庫指令</param>
        public string ReplaceSplitters(string cmd)
        {
            // Only these four splitters are rewritten, so a quoted cSplitterUnit stays literal.
            // The replacements don't interfere, since "$C(n)" contains none of these characters.
            foreach (var c in new Char[] { cSplitterUnitArray, cSplitterString, cSplitterStringArray, cSplitterStringArrayArray })
            {
                // The char code becomes the argument: a quoted (char)127 turns into $C(127), and
                // 'ÿ' turns into $C(255).
                cmd = cmd.Replace("\"" + c + "\"", string.Format("$C({0})", (Byte)c));
            }

            return cmd;
        }

        /// <summary>
        /// 格式化為索引鍵
        /// </summary>
        /// <param name="indexs">索引</param>
        /// <returns>格式化後的字串，數字欄格式為 %，字串欄格式為 "x"</returns>
        private string[] ParseIndexs(object[] indexs)
        {
            String[] l_Indexs = null;

            if (null != indexs && 0 < indexs.Length)
            {
                l_Indexs = new String[indexs.Length];
                for (int i = 0; i < l_Indexs.Length; i++)
                {
                    // Non-strings are unboxed to int, so a null element or any other value type
                    // throws.
                    var str = indexs[i] as String;

                    if (null == str)
                    {
                        l_Indexs[i] = ((int)indexs[i]).ToString();
                    }
                    else if (str.StartsWith("%"))
                    {
                        // Strings starting with % are left unquoted, so they act as variable
                        // references in the command.
                        l_Indexs[i] = str;
                    }
                    else
                    {
                        // Any other string becomes a quoted literal, so x1 becomes "x1".
                        l_Indexs[i] = "\"" + str + "\"";
                    }
                }
            }

            // Null or empty input returns null rather than an empty array. GetLeftRight relies on
            // this to skip the extra comma.
            return l_Indexs;
        }

        /// <summary>
        /// 依索引鍵生成 左-右 資料庫指令
        /// </summary>
        /// <param name="table">資料表名稱</param>
        /// <param name="indexsBef">靠左的索引鍵</param>
        /// <param name="indexsAft">靠右的索引鍵</param>
        /// <returns>依索引鍵生成 左-右 資料庫指令</returns>
        private String[] GetLeftRight(String table, object[] indexsBef = null, object[] indexsAft = null)
        {
            var l_IndexsBef = ParseIndexs(indexsBef);
            var l_IndexsAft = ParseIndexs(indexsAft);

            // With table A, bef {"x1"} and aft {1}, the result is A("x1", and ,1), so joining them
            // around i gives A("x1",i,1).
            var l_Left = table + '(';
            var l_Right = ")";

            if (null != l_IndexsBef)
            {
                l_Left += string.Join(",", l_IndexsBef) + ',';
            }

            if (null != l_IndexsAft)
            {
                l_Right = "," + string.Join(",", l_IndexsAft) + l_Right;
            }

            return new[] {
                l_Left,
                l_Right
            };
        }

        /// <summary>
        /// 取得詢問最後一筆資料索引的指令
        /// </summary>
        /// <param name="table">資料表名稱</param>
        /// <param name="startIndex">起始索引</param>
        /// <param name="indexsBef">靠左的索引鍵</param>
        /// <param name="indexsAft">靠右的索引鍵</param>
        /// <returns>
        /// 詢問最後一筆資料索引的資料庫指令
        /// <para>格式示意:</para>
        /// <para>F i=1:1  W:'$D(A(x1,i,y1)) i Q:'$D(A(x1,i,y1))</para>
        /// </returns>
        public string CmdGetDataEndIndex(string table, int startIndex, object[] indexsBef = null, object[] indexsAft = null)
        {
            var lOps = GetLeftRight(table, indexsBef, indexsAft);
            var l_Sel = lOps[0] + 'i' + lOps[1];

            // The command writes the first i whose node is undefined, then quits. With nodes 1 to
            // 3 present and startIndex 1, it writes 4.
            return string.Format("F i={0}:1  " + "W:'$D({1}) i Q:'$D({2})", startIndex, l_Sel, l_Sel);
        }

        /// <summary>
        /// 生成取得資料的 Mumps 程式碼
        /// </summary>
        /// <param name="table">資料表名稱</param>
        /// <param name="startIndex">起始索引</param>
        /// <param name="indexStop">結束索引，小於起始索引時取到無資料為止</param>
        /// <param name="indexsBef">靠左的索引鍵</param>
        /// <param name="indexsAft">靠右的索引鍵</param>
        /// <param name="splitter">資料欄位分隔字符</param>
        /// <returns>
        /// 完整資料的資料庫指令
        /// <para>格式示意:</para>
        /// <para>F i=1:1:4  W $G(A(x1,i,y1)),$C(127)</para>
        /// </returns>
        public string CmdGetDatas(string table, int startIndex, int indexStop, object[] indexsBef = null, object[] indexsAft = null, char splitter = '\u007F')
        {
            var lOps = GetLeftRight(table, indexsBef, indexsAft);
            var l_Sel = lOps[0] + 'i' + lOps[1];

            // A stop below the start, such as start 1 and stop 0, selects the open-ended loop.
            // That loop quits at the first undefined node.
            if (indexStop < startIndex)
            {
                return string.Format("F i={0}:1 "
                    + " Q:'$D({1}) " + " W $G({2}),$C({3})", startIndex, l_Sel, l_Sel, (int)splitter);
            }
            else
            {
                // A fixed range uses $G, so a missing node inside the range prints an empty field
                // instead of stopping the loop.
                return string.Format("F i={0}:1:{1}  " + "W $G({2}),$C({3})", startIndex, indexStop, l_Sel, (int)splitter);
            }
        }

        /// <summary>
        /// 生成取屬性資料的 Mumps 程式碼
        /// </summary>
        /// <param name="f">屬性資料名稱</param>
        /// <param name="q">取資料的索引</param>
        /// <param name="splitter">資料欄位分隔字符</param>
        /// <returns>
        /// 完整屬性資料的資料庫指令
        /// <para>格式示意:</para>
        /// <para>N Q S Q="" F  S V=Bill(Q) Q:V=""  S Q=$P(V,$C(167),1) Q:Q=""  W V,$C(127)</para>
        /// </returns>
        public string CmdFetchFuncDatas(string f, string q = null, char splitter = '\u007F')
        {
            // By default the next key is the first $C(167) piece of each value, so every record
            // carries the key of the one after it.
            if (string.IsNullOrEmpty(q)) { q = string.Format("$P(V,{0},1)", cQuotSplitterUnit); }

            // The loop follows that chain and stops when the value or the next key is empty.
            return string.Format("N Q S Q=\"\" "
                + "F  S V={0}(Q) Q:V=\"\"  S Q={1} Q:Q=\"\"  W V,$C({2})", f, q, (int)splitter);
        }

        /// <summary>
        /// 生成取資料的 Mumps 程式碼
        /// </summary>
        /// <param name="v">取值單位</param>
        /// <param name="q">取索引的單位</param>
        /// <param name="aq">附加指令</param>
        /// <param name="splitter">資料欄位分隔字符</param>
        /// <returns>
        /// 完整屬性資料的資料庫指令
        /// <para>格式示意:</para>
        /// <para>N Q S Q="" F  S Q=$O(Parameter(Q)) Q:Q=""  W $G(Parameter(Q)),$C(127)</para>
        /// </returns>
        public string CmdFetchDatas(string v, string q, string aq = null, char splitter = '\u007F')
        {
            // aq is inserted verbatim right before W, so it must end with its own spacing. The qV
            // form "Q:v=\"\"  " is an example.
            return string.Format("N Q S Q=\"\" "
                + "F  S Q={0} Q:Q=\"\"  {1}W {2},$C({3})",
                q, String.IsNullOrEmpty(aq) ? string.Empty : aq, v, (int)splitter);
        }

        /// <summary>
        /// 生成取資料 Mumps 程式碼
        /// </summary>
        /// <param name="v">取值單位</param>
        /// <param name="mode">輸出索引、值或兩者</param>
        /// <param name="qV">值為空時是否結束</param>
        /// <returns>
        /// 完整屬性資料的資料庫指令
        /// <para>格式示意:</para>
        /// <para>N Q S Q="" F  S Q=$O(Parameter(Q)) Q:Q=""  W $G(Parameter(Q)),$C(127)</para>
        /// </returns>
        public string CmdFetchDatas(string v, FetchDataMode mode = FetchDataMode.V, Boolean qV = false)
        {
            // Q writes only the index, and V writes only the value. Both writes index, $C(127) and
            // value, with records split by $C(27) so the two separators don't clash. qV adds a
            // quit on an empty value.
            return CmdFetchDatas(FetchDataMode.Q == mode ? "Q"
                : FetchDataMode.Both == mode ? "Q," + cQuotSplitterString + "," + v : v,
                "$O(" + v + ")", qV ? "Q:" + v + "=\"\"  " : string.Empty,
                FetchDataMode.Both == mode ? cSplitterStringArray : cSplitterString);
        }

        /// <summary>
        /// 生成傳遞參數的 Mumps 程式碼
        /// </summary>
        /// <param name="parameters">參數</param>
        public string GenParams(object[] parameters)
        {
            // Values starting with "##" lose the token and stay unquoted; all others are quoted.
            // {"##X", 5} gives (X,"5"), and a null or empty array gives "".
            return (null == parameters || parameters.Length < 1) ? string.Empty :
                "(" + string.Join(",", from x in parameters select String.Format("{0}", x)
                     .StartsWith(cTokenKeepOrg) ? String.Format("{0}", x).Substring(cTokenKeepOrg.Length)
                     : "\"" + String.Format("{0}", x) + "\"") + ")";
        }
    }
}
