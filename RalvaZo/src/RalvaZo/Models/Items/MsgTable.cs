/*
 * Collects messages of one type while enabled and keeps them in step with a shared collection. A
 * lock on Messages guards isEnabled and additions. Table builds an open global reference; for
 * example, Module "M" and Indexs "1" give ^["M"]ZINFO(1.
 */
using RalvaZo.Models.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RalvaZo.Models.Items
{
    public class MsgTable
    {
        private bool isEnabled;

        #region members

        public MsgType Type { get; }
        public string Indexs { get; }
        public string DependVar { get; }

        public bool IsEnabled
        {
            get => isEnabled;
            // Changing the flag in either direction also clears all messages, under the same lock.
            set { lock (Messages) { isEnabled = value; ClearMessages(); } }
        }
        public ObservableCollection<MsgItem> Messages { get; } = new ObservableCollection<MsgItem>();

        public string Module { get; set; }

        public string Table => "^[\"" + Module + "\"]ZINFO(" + Indexs;
        #endregion

        public MsgTable(MsgType type, string indexs, string dependVar)
        {
            Type = type;
            Indexs = indexs;
            DependVar = dependVar;
        }

        public bool AddMessages(IEnumerable<MsgItem> msgs)
        {
            lock (Messages)
            {
                // When disabled the messages are dropped. The return value tells the caller
                // whether they were kept.
                if (isEnabled)
                {
                    Messages.AddRange(msgs);
                }
                return isEnabled;
            }
        }

        #region operations

        public void ClearMessages()
        {
            if (Messages.Count > 0)
            {
                Messages.Clear();
            }
        }

        /// <summary>
        /// Keeps only the messages whose Index is in the list and removes all the others.
        /// </summary>
        public void ClearMessages(IEnumerable<string> indexs)
        {
            Messages.Where(x => !indexs.Contains(x.Index))
                .ToList()
                .ForEach(x => Messages.Remove(x));
        }

        /// <summary>
        /// First removes from syncMsgs any entry of this Type that is no longer in Messages, then
        /// adds the Messages entries it lacks. Entries of other types are left alone.
        /// </summary>
        public void SyncMessages(Collection<MsgItem> syncMsgs)
        {
            syncMsgs
                .Where(x => x.Type == Type && !Messages.Contains(x))
                .ToList()
                .ForEach(x => syncMsgs.Remove(x));
            Messages.Where(x => !syncMsgs.Contains(x)).ToList().ForEach(syncMsgs.Add);
        }
        #endregion
    }
}
