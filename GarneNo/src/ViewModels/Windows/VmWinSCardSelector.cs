/*
 * A view model for picking a smart-card reader and reading health-card data into the database. The
 * reader list can be refreshed once or polled every second on a background task, with the
 * collection always synced on the main thread. ReadSelectedCardInfo reads three data sets from the
 * selected card. It breaks each into quoted command strings and executes them as one batch.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GarneNo.Models.SmartCard;
using RalvaZo.Models.SmartCard;
using RalvaZo.Models.Utils;
using RalvaZo.Models.Platform;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using RalvaZo.Models.Data;
using GarneNo.Models.Platform;

namespace GarneNo.ViewModels.Windows
{
    public class VmWinSCardSelector : RalvaZo.Models.Items.NotifyItem
    {
        WinSCardReaderState selectedCard;
        /// <summary>
        /// Fallback order: an explicit selection, then the first reader with a card present, then
        /// the first reader, then null when the list is empty.
        /// </summary>
        public WinSCardReaderState SelectedCard { get => selectedCard ?? Cards.FirstOrDefault(x => x.IsPresent) ?? Cards.FirstOrDefault(); set => selectedCard = value; }
        public bool IsSelectedCardValid { get => SelectedCard?.IsPresent == true; }

        /// <summary>
        /// Uses a user-scoped context and is shared by the polling loop and the one-shot refresh.
        /// </summary>
        readonly IScReader rScReader = new WinSCardReader(new ScContext(ScScope.User, new WinSCardContext()));
        public ObservableCollection<WinSCardReaderState> Cards { get; } = new ObservableCollection<WinSCardReaderState>();
        public VmWinSCardSelector()
        {
        }

        bool isUpdateCardReader;
        public bool IsUpdateCardReader
        {
            set
            {
                isUpdateCardReader = value;
                // Setting true starts a loop on a thread-pool task that checks the flag each pass,
                // so setting false ends it after the current pass. Each true assignment starts its
                // own loop.
                if (isUpdateCardReader)
                {
                    _ = Task.Run(() =>
                    {
                        while (isUpdateCardReader)
                        {
                            // The reader list is queried on the background task and only the
                            // collection update is marshalled to the main thread.
                            var readers = rScReader.Context.ListReaders(rScReader).Select(x => new WinSCardReaderState(x)).ToArray();

                            AApp.TryInvokeOnMainThread(() =>
                            {
                                Cards.Sync(readers);
                                foreach (var x in Cards)
                                    x.NotifyIsPresentChanged();
                            });

                            // Polling interval of one second between reader scans.
                            Thread.Sleep(1000);
                        }
                    });
                }
            }
        }
        /// <summary>
        /// Synchronous variant of one polling pass, run on the caller's thread.
        /// </summary>
        public void UpdateCardReader()
        {
            Cards.Sync(rScReader.Context.ListReaders(rScReader)
                                        .Select(x => new WinSCardReaderState(x)));
            Cards.ToList()
                 .ForEach(x => x.NotifyIsPresentChanged());
        }


        public void ReadSelectedCardInfo()
        {
            // Throws with SmartCardNotSelected when no reader is selected, which happens only when
            // Cards is empty.
            SelectedCard.ThrowIfNull(MsgCode.SmartCardNotSelected);
            var enc = App.Current.DbUsage.DbEncoding;
            var ReadSelectedCard = this.SelectedCard;
            var rReader = ReadSelectedCard.rReader;
            // The first command records the card kind, "EGK" when the reader reports an electronic
            // health card and "KVK" otherwise, and the second refers to ^TEMPEGK(%JOB) before any
            // data commands run.
            var sqls = new List<string>
            {
                $"S %WIN(\"READCARD\",\"CARD\")=\"{(rReader.IsElectronicHealthCard ? "EGK" : "KVK")}\"",
                "K ^TEMPEGK(%JOB)",
            };

            // Each data set is unzipped and decoded with the database encoding; the third set
            // comes from the out parameter of the insured-data read.
            sqls.AddRange(GetCmdsStoreCardInfo("PD", enc.GetString(rReader.ReadPersonnelData().Unzip())));
            sqls.AddRange(GetCmdsStoreCardInfo("VD", enc.GetString(rReader.ReadInsuredData(out var gvd).Unzip())));
            sqls.AddRange(GetCmdsStoreCardInfo("GVD", enc.GetString(gvd.Unzip())));
            App.Current.DbUsage.Execute(sqls);
        }

        List<string> GetCmdsStoreCardInfo(string infoType, string cardInfoXml)
        {
            // Line breaks are removed and the text is split into pieces of 256 characters, each
            // stored under a 1-based index with its quotes doubled. For example, 600 characters
            // give pieces of 256, 256 and 88 at indices 1, 2 and 3.
            return cardInfoXml.Replace("\r", string.Empty)
                              .Replace("\n", string.Empty)
                              .Split(256)
                              .Select((x, i) => $"S ^TEMPEGK(%JOB,\"EGK-EF-{infoType}\",{i + 1})=\"{x.Replace("\"", "\"\"")}\"")
                              .ToList();
        }
    }
}
