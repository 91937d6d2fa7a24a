/*
 * Message-box helpers that hand each call to AApp.Current and give a fixed answer when there is no
 * current application.
 */
using System;
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;

namespace RalvaZo.Models.Items
{
    [Obsolete("deprecated, not practical")]
    public class MsgNotifyItem : NotifyItem
    {
        public MsgResult MsgBox(string msg, MsgLevel level = MsgLevel.Error, MsgButton? btn = null, string caption = "")
        {
            MsgResult? r = AApp.Current?.MsgBox(msg, level, btn, caption);
            // With no current application, the result is the default result of the level's default
            // button, so callers always get a value.
            return r ?? level.GetDefaultButton().GetDefaultResult();
        }

        public bool QuestionBox2(string msg, MsgLevel level = MsgLevel.Question, string caption = "")
        {
            bool? r = AApp.Current?.QuestionBox2(msg, level, caption);
            // A missing application or a null answer both count as "no".
            return r == true;
        }

        public bool? QuestionBox3(string msg, MsgLevel level = MsgLevel.Question, string caption = "")
        {
            bool? r = AApp.Current?.QuestionBox3(msg, level, caption);
            // Null is passed through, so a missing application looks the same as a cancelled
            // three-way question.
            return r;
        }

        public void MsgBox(Exception ex)
        {
            AApp.Current?.MsgBox(ex);
        }
        public bool MsgBoxTry(Action action)
        {
            // MsgBox(Exception) is passed to Ex.Try as the handler, so errors are reported through
            // the same message box.
            return Ex.Try(action, MsgBox);
        }

        public T MsgBoxTry<T>(Func<T> func, T def = default(T))
        {
            return Ex.Try(func, def, MsgBox);
        }
    }
}
