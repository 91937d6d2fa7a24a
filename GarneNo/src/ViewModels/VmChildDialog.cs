/*
 * Each instance stands for one child dialog: the constructor adds it to a static registry, and
 * Destroy takes it out again. The instance holds its data source names (Dn, Dn1), the views
 * inserted into it, their save actions, and the handles of its edit controls. The static
 * ActiveChildDialog setter deactivates the views of every other registered dialog and then
 * activates the chosen one's. Most other methods build M command strings from Dn, Dn1 and user
 * text, using EscapeMString or ReplaceMChars, and send them through App.Current.DbUsage. Expected
 * order: construct, Create, insert views, then Destroy.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;

using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Interface;
using GarneNo.Models.Interface;
using GarneNo.Models.Platform;
using GarneNo.Models.Data;

namespace GarneNo.ViewModels
{
    /// <summary>
    /// 本类每一个对象都实际上映射到一个“仿M＃MFC对话框”，不要随意构造实例
    /// </summary>
    public sealed class VmChildDialog
    {
        public static ReadOnlyCollection<VmChildDialog> ChildDialogs => childDialogs.AsReadOnly();

        //至多同一时刻仅有一个返回活动的子对话框
        public static VmChildDialog ActiveChildDialog
        {
            get { return activeChildDialog; }
            set
            {
                // Dialogs other than value are deactivated first. When value is null, this covers
                // every registered dialog and nothing is activated afterwards.
                childDialogs.Where(x => x != value).
                    SelectMany(x => x.Deactivatables).TryForEach(x => x.Deactivate());
                activeChildDialog = value;
                activeChildDialog?.Activatables.TryForEach(x => x.Activate());
            }
        }

        public bool IsWormInited { get; private set; }
        public string Dn { get; private set; } = string.Empty;
        private string Dn1 { get; set; } = string.Empty;
        public string QmDn1 => "\"" + Dn1 + "\"";
        public string Varkey { get; }

        private static readonly List<VmChildDialog> childDialogs = new List<VmChildDialog>();
        private static VmChildDialog activeChildDialog = null;
        /// <summary>
        /// Written by SetDnActive0, SetDnActive and LoadDnVars, and reset in Destroy only when it
        /// points at the dialog being destroyed.
        /// </summary>
        private static VmChildDialog ActiveChildDialog0 = null;
        public static string LastMemo = null;

        private readonly List<IActivatable> Activatables = new List<IActivatable>();
        private readonly List<IDeactivatable> Deactivatables = new List<IDeactivatable>();
        private readonly List<Action> SaveActions = new List<Action>();

        private readonly List<IntPtr> MultilineEditHwnds = new List<IntPtr>();
        private readonly List<IntPtr> RichEditHwnds = new List<IntPtr>();

        /// <summary>
        /// Registration happens here, so an instance stays in ChildDialogs until Destroy removes
        /// it. Varkey is fixed at construction from NewVarKey.
        /// </summary>
        public VmChildDialog()
        {
            childDialogs.Add(this);
            rDbEvents = new DbEvents(this);
            Varkey = NewVarKey();
        }

        /// <summary>
        /// 创建数据源
        /// </summary>
        /// <param name="dn"></param>
        /// <param name="dn1"></param>
        /// <returns></returns>
        public bool Create(string dn, string dn1)
        {
            return Ex.Try(() =>
            {
                // Dn and Dn1 are assigned only after InitWorm succeeds, so a failed Create leaves
                // both as empty strings.
                if (!InitWorm(dn))
                {
                    return false;
                }

                Dn = dn;
                Dn1 = dn1;
                return true;
            }, false, App.Current.MsgBox);
        }

        public void Destroy()
        {
            // Only acts when InitWorm had set IsWormInited, and it passes the Dn kept from Create.
            TryDeinitWorm();

            if (ActiveChildDialog0 == this)
            {
                ActiveChildDialog0 = null;
            }

            Ex.Try(() => childDialogs.Remove(this), false);

            MultilineEditHwnds.Clear();
            RichEditHwnds.Clear();

            System.GC.Collect();
        }

        public bool TryDoAblage(string ablage)
        {
            return Ex.Try(() =>
            {
                // Saving the program dialog is refused unless the database encoding is UTF-8 or
                // code page 1252. For any other encoding an exception naming its WebName is thrown
                // before any query runs.
                if ("QPRG" == Dn1 && "SAVE^QPRG" == ablage && Encoding.UTF8 != App.Current.DbUsage.DbEncoding && 1252 != App.Current.DbUsage.DbEncoding.CodePage)
                {
                    throw MsgCode.ProgramCodeCharsetMismath.TryGetException(App.Current.DbUsage.DbEncoding.WebName);
                }

                // The label is inserted as-is into a DO command; it is not passed through
                // EscapeMString.
                App.Current.DbUsage.QueryDb($"D {ablage}");
            }, App.Current.MsgBox);
        }

        public bool CanDoPrgAblage(string prgAblage)
        {
            // Runs the same charset check as TryDoAblage for ABL^QPRG but issues no command. The
            // result only tells whether the check passed.
            return Ex.Try(() =>
            {
                if ("QPRG" == Dn1 && "ABL^QPRG" == prgAblage && Encoding.UTF8 != App.Current.DbUsage.DbEncoding && 1252 != App.Current.DbUsage.DbEncoding.CodePage)
                {
                    throw MsgCode.ProgramCodeCharsetMismath.TryGetException(App.Current.DbUsage.DbEncoding.WebName);
                }
            }, App.Current.MsgBox);
        }

        /// <summary>
        /// 初始化数据源
        /// </summary>
        /// <param name="dn"></param>
        /// <returns></returns>
        private bool InitWorm(string dn)
        {
            // When Worm.NeedWorm is false, the method succeeds without initialising anything, and
            // IsWormInited stays false, so TryDeinitWorm will skip it later.
            if (Worm.NeedWorm(dn))
            {
                if (!Worm.TryInitWorm(dn))
                {
                    return false;
                }

                IsWormInited = true;
            }
            return true;
        }

        private void TryDeinitWorm()
        {
            if (IsWormInited)
            {
                Worm.TryDeinitWorm(Dn);
                IsWormInited = false;
            }
        }

        /// <summary>
        /// Produces "V" followed by the 32 hex digits of a GUID with its dashes removed, 33
        /// characters in all.
        /// </summary>
        public string NewVarKey() => "V" + Guid.NewGuid().ToString().Replace("-", "");

        public void QccDestroy() => App.Current.DbUsage.Execute("D DESTROY^QCC(\"" + EscapeMString(Dn) + "\")", false);

        public void SetDnActive0()
        {
            // DN gets the active dialog's Dn1, MEMO gets LastMemo, and %DN gets this dialog's Dn.
            // A null active dialog or a null LastMemo becomes an empty string through
            // EscapeMString.
            App.Current.DbUsage.Execute("S DN=\"" + EscapeMString(ActiveChildDialog?.Dn1) + "\",MEMO=\"" + EscapeMString(LastMemo) +
                "\",%DN=\"" + EscapeMString(Dn) + "\"", false);
            ActiveChildDialog0 = this;
        }

        public void SetDnActive(bool shouldInitWQMD)
        {
            // With the flag set, %DN briefly holds Dn1 while INIT^WQMD runs and is then reset to
            // Dn. For Dn1 "A" and Dn "B" the command is: S %DN="A" D INIT^WQMD S %DN="B".
            App.Current.DbUsage.Execute(
                (shouldInitWQMD ? "S %DN=\"" + EscapeMString(Dn1) + "\" D INIT^WQMD " : string.Empty) +
                "S %DN=\"" + EscapeMString(Dn) + "\"", false);
            ActiveChildDialog0 = this;
        }

        /// <summary>
        /// Queries through App.Current.Du rather than DbUsage, and compares the written %DN with Dn
        /// ordinally.
        /// </summary>
        public bool IsCurrentDnActive => string.Equals(Dn, App.Current.Du.TryQueryDb("W %DN", null));

        /// <summary>
        /// 一般地，每当释放数据查询器Du对象时，都应调用本方法，以确保每个子Dn的变量都能被正常保存到变量表
        /// </summary>
        public static void SaveActiveDnVars()
        {
            var s = App.Current.DbUsage.MsgBoxTryQueryDb("W $G(%DN)");
            // An undefined or empty %DN means there is no key, so nothing is saved.
            if (string.IsNullOrEmpty(s))
            { return; }

            App.Current.DbUsage.QccVarSave(s);
        }

        /// <summary>
        /// Variables are keyed by Dn, not by Varkey.
        /// </summary>
        private string SelectVarkey() => Dn;

        private void SaveDnVars() => App.Current.DbUsage.QccVarSave(SelectVarkey());

        public void LoadDnVars(bool assertSaved)
        {
            App.Current.DbUsage.QccVarLoad(SelectVarkey());
            ActiveChildDialog0 = this;
        }

        /// <summary>
        /// Dn is used unescaped as the routine name after the caret.
        /// </summary>
        public string GetDnTimerXY() => App.Current.DbUsage.Execute("W $$TIMER^" + Dn + "()", false);

        /// <summary>
        /// Dn "X" with index 3 yields: W $G(^QM("X",0,"KARTEI","3")).
        /// </summary>
        public string GetDnKarteiAt(int index) => App.Current.DbUsage.Execute(string.Format(
            "W $G(^QM(\"{0}\",0,\"KARTEI\",\"{1}\"))", EscapeMString(Dn), index), false);

        public void Save()
        {
            // Each action gets its own Ex.Try, so one failing view does not keep the later views
            // from saving.
            foreach (var action in SaveActions)
            {
                Ex.Try(action, App.Current.MsgBox);
            }
        }

        public bool CheckDbEvents()
        {
            // Returns true whatever happens inside Check.
            Ex.Try(rDbEvents.Check, App.Current.MsgBox);
            return true;
        }

        public void CheckTseDbEvent()
        {
            Ex.Try(rDbEvents.CheckTse, App.Current.MsgBox);
        }

        private readonly DbEvents rDbEvents;

        public List<int> FetchDisabledEditIds(int maxEditId)
        {
            // The M loop writes each i from 1 to maxEditId for which %FS(i) is defined, each
            // followed by character 127. The output is split on that character and each piece is
            // parsed with ToIndex. With %FS(2) and %FS(5) defined, the result is [2, 5].
            return App.Current.DbUsage.Execute(string.Format(
                "N i F i=1:1:{0} W:$D(%FS(i)) i,{1}", maxEditId, "$C(127)"), false)
                .TrimSplit('\u007F', true, false).Select(x => x.ToIndex(-1).Value).ToList();
        }

        public List<int> FetchReadonlyEditIds(int maxEditId)
        {
            // Same scheme as FetchDisabledEditIds, but it tests %FSTB instead of %FS.
            return App.Current.DbUsage.Execute(string.Format(
                "N i F i=1:1:{0} W:$D(%FSTB(i)) i,{1}", maxEditId, "$C(127)"), false)
                .TrimSplit('\u007F', true, false).Select(x => x.ToIndex(-1).Value).ToList();
        }

        public string ReplaceMChars(string s, bool onlyQuotationMarks)
        {
            // Every double quote in s is replaced by this value, GetDbEncodingChar(255).
            var encoding = App.Current.Du.GetDbEncodingChar(255);
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var c in s)
            {
                if ('"' == c)
                {
                    stringBuilder.Append(encoding);
                }
                else
                {
                    // Character codes 0 to 31 are kept only when onlyQuotationMarks is true.
                    // Otherwise they are spliced into the surrounding M literal as a
                    // concatenation, so a tab becomes "_$C(9)_".
                    if (onlyQuotationMarks || c > Char.MinValue + 31)
                    {
                        stringBuilder.Append(c);
                    }
                    else
                    {
                        stringBuilder.Append($"\"_$C({(int)c})_\"");
                    }
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// 将值写入M字符串字面量之前，双写其中的双引号
        /// </summary>
        private static string EscapeMString(string s) => (s ?? string.Empty).Replace("\"", "\"\"");

        public string DoPr1Qcc(int onlyTest, int forward, string key, string text)
        {
            // The nonzero-or-zero onlyTest value becomes the postcondition of S:, so %KFOCUS is
            // set only when it is nonzero, and it is killed after PR^QCC returns.
            return App.Current.DbUsage.Execute(string.Format(
                "S:{0} %KFOCUS=\"\" S %FORWARD={1} W $$PR^QCC(\"{2}\",\"{3}\") K %KFOCUS",
                onlyTest, forward, EscapeMString(key), ReplaceMChars(text, true)), false);
        }

        public string DoPr2Qcc(string key, string text)
        {
            // %DDN is copied from %DL for the duration of the PR^QCC call, then killed together
            // with %SCRB("UPDATE").
            return App.Current.DbUsage.Execute(
                "S %DDN=%DL W $$PR^QCC(\"" + EscapeMString(key) + "\",\"" + ReplaceMChars(text, true) +
                "\") K %DDN,%SCRB(\"UPDATE\")", false);
        }

        public InsertViewType GetInsertViewType(string fullSource)
        {
            // Returns the first non-None member whose upper-cased name begins fullSource, in enum
            // order. If none matches, it returns the enum's default value.
            return ((InsertViewType[])Enum.GetValues(typeof(InsertViewType))).Where(x => x != InsertViewType.None).
                FirstOrDefault(x => fullSource.StartsWith(Enum.GetName(typeof(InsertViewType), x).ToUpperInvariant()));
        }

        public FrameworkElement TryGetInsertView(InsertViewType insertViewType, string fullSource)
        {
            try
            {
                // The view type comes from the MemberFor attribute on the enum field and is
                // constructed with fullSource as its only argument. A missing attribute or a
                // failing constructor lands in the catch block, which shows a message and returns
                // null.
                var viewElement = (FrameworkElement)Activator.CreateInstance(
                    insertViewType.GetType().GetField(insertViewType.ToString())
                    .GetCustomAttributes(typeof(MemberFor)).Cast<MemberFor>().First().Type, fullSource);
                if ((viewElement as IChildDialogView) is IChildDialogView child)
                {
                    // Only views implementing IChildDialogView contribute to Save.
                    SaveActions.Add(child.Save);
                }
                // The same element is offered to both lists, so the ActiveChildDialog setter can
                // later activate or deactivate it.
                Activatables.AddIf(viewElement);
                Deactivatables.AddIf(viewElement);
                return viewElement;
            }
            catch (Exception e)
            {
                e = new Exception($@"Can not insert view for ""{insertViewType}""", e);
                App.Current.MsgBox(e);
                return null;
            }
        }

        //上文本区域处理增
        public bool HasMultilineEdit => 0 < MultilineEditHwnds.Count;
        public bool HasRichEdit => 0 < RichEditHwnds.Count;

        /// <summary>
        /// Duplicate handles are not filtered, and the lists are emptied only by Destroy.
        /// </summary>
        public void AddMultilineEditHwnd(IntPtr hwnd) => MultilineEditHwnds.Add(hwnd);
        public void AddRichEditHwnd(IntPtr hwnd) => RichEditHwnds.Add(hwnd);

        public bool IsMultilineEditHwnd(IntPtr hwnd) => MultilineEditHwnds.Contains(hwnd);
        public bool IsRichEditHwnd(IntPtr hwnd) => RichEditHwnds.Contains(hwnd);

        /// <summary>
        /// Returns IntPtr.Zero when no handle has been added.
        /// </summary>
        public IntPtr GetFirstMultilineEditHwnd() => MultilineEditHwnds.FirstOrDefault();
        public IntPtr GetFirstRichEditHwnd() => RichEditHwnds.FirstOrDefault();
    }
}
