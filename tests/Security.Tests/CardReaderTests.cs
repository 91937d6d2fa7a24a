/*
 * Builds a card image file with gzip-compressed XML for the PD, VD and GVD files of an eGK and
 * points WINSCARD_CARD_IMAGE at it. VmWinSCardSelector then reads the card into ^TEMPEGK for the
 * current job. Xml, Gzip, Be and Hex produce the bytes, Card writes them in the image's text
 * layout, and Stored rejoins the stored pieces for comparison. The environment variable is
 * process-wide, so each test sets it before creating its App and view model.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using GarneNo.Models.Platform;
using GarneNo.ViewModels.Windows;
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;
using RalvaZo.Models.SmartCard;
using Xunit;

namespace Security.Tests
{
    /// <summary>Reads an eGK through the native WinSCard stand-in, whose card is the image file named by WINSCARD_CARD_IMAGE.</summary>
    [Collection("db")]
    public class CardReaderTests
    {
        private readonly NordazaServer rServer;
        public CardReaderTests(NordazaServer server) { rServer = server; }

        /// <summary>20 GUIDs keep the gzip of PD and VD over 256 bytes, as ScReader's block arithmetic needs; one GUID keeps a GVD within the VD's last block. The quotes fall on the 256-character cuts.</summary>
        private static string Xml(string tag, int guids = 20) => "<?xml version=\"1.0\" encoding=\"ISO-8859-15\"?>\r\n<" + tag + ">"
            + string.Concat(Enumerable.Range(0, guids).Select(i => $"<F{i} a=\"12\">{Guid.NewGuid():N}</F{i}>")) + "</" + tag + ">";

        /// <summary>
        /// ToArray runs only after the using block, because disposing GZipStream writes the gzip
        /// trailer. s.Length equals the byte count since ASCII gives one byte per character.
        /// </summary>
        private static byte[] Gzip(string s)
        {
            var ms = new MemoryStream();
            using (var gz = new GZipStream(ms, CompressionMode.Compress))
                gz.Write(Encoding.ASCII.GetBytes(s), 0, s.Length);
            return ms.ToArray();
        }

        /// <summary>
        /// Each offset becomes two bytes, high byte first: 300 gives 0x01, 0x2C.
        /// </summary>
        private static byte[] Be(params int[] offsets) => offsets.SelectMany(x => new[] { (byte)(x >> 8), (byte)x }).ToArray();

        /// <summary>DF.HCA with EF.PD (SFI 1: end offset, then the gzip XML) and EF.VD (SFI 2: start/end of VD and GVD, then both).</summary>
        private static string Card(string pd, string vd, string gvd)
        {
            var p = Gzip(pd);
            byte[] v = Gzip(vd), g = Gzip(gvd);
            // PD's header is just its own two bytes, so its end offset is 2 + p.Length. VD's
            // header is four offsets, eight bytes, so VD runs from 8 to 8 + v.Length and GVD
            // follows it. With v = 400 and g = 150 the offsets are 8, 408, 408, 558.
            var ef = $"AID D27600000102\nEF D001 01 {Hex(Be(2 + p.Length).Concat(p))}\n"
                + $"EF D002 02 {Hex(Be(8, 8 + v.Length, 8 + v.Length, 8 + v.Length + g.Length).Concat(v).Concat(g))}\n";
            var file = Path.GetTempFileName();
            File.WriteAllText(file, ef);
            Environment.SetEnvironmentVariable("WINSCARD_CARD_IMAGE", file);
            return file;
        }

        /// <summary>
        /// Appends 256 zero bytes after the data and writes everything as uppercase hex digits
        /// without separators.
        /// </summary>
        private static string Hex(System.Collections.Generic.IEnumerable<byte> data) => BitConverter.ToString(data.Concat(new byte[256]).ToArray()).Replace("-", "");

        private App NewApp()
        {
            var app = rServer.NewApp();
            app.Login("anna", "geheim");
            return app;
        }

        /// <summary>
        /// Walks the subscripts of ^TEMPEGK(%JOB,"EGK-EF-&lt;ef&gt;") in $O order and writes each
        /// piece, which rejoins the stored file text.
        /// </summary>
        private static string Stored(App app, string ef) => app.DbUsage.QueryDb($"S N=\"\" F  S N=$O(^TEMPEGK(%JOB,\"EGK-EF-{ef}\",N)) Q:N=\"\"  W ^(N)");

        [DbFact]
        public void HealthCardIsReadIntoTempEgk()
        {
            string pd = Xml("PD"), vd = Xml("VD"), gvd = Xml("GVD", 1);
            var card = Card(pd, vd, gvd);
            using (var app = NewApp())
            {
                var vm = new VmWinSCardSelector();
                vm.UpdateCardReader();
                Assert.Equal(new[] { "Virtual eGK Reader 0" }, vm.Cards.Select(x => x.DisplayingName));
                Assert.True(vm.IsSelectedCardValid);

                vm.ReadSelectedCardInfo();
                Assert.Equal("EGK", app.DbUsage.QueryDb("W %WIN(\"READCARD\",\"CARD\")"));
                // The stored XML lacks the CR LF after the declaration, hence the Replace.
                Assert.Equal(pd.Replace("\r\n", ""), Stored(app, "PD"));
                Assert.Equal(vd.Replace("\r\n", ""), Stored(app, "VD"));
                Assert.Equal(gvd.Replace("\r\n", ""), Stored(app, "GVD"));
                // The PD text is 1033 characters once the CR LF is dropped, which fills five
                // 256-character pieces, so the last subscript is 5.
                Assert.Equal("5", app.DbUsage.QueryDb("W $O(^TEMPEGK(%JOB,\"EGK-EF-PD\",\"\"),-1)"));
            }
            AApp.Clear();
            File.Delete(card);
        }

        [DbFact]
        public void EmptyReaderIsNotValidAndCannotBeRead()
        {
            // With no file at this path the reader is still listed, but its name carries the
            // "(nicht vorhanden)" suffix, it is not valid, and reading it throws RemovedCard.
            Environment.SetEnvironmentVariable("WINSCARD_CARD_IMAGE", "/nonexistent/egk");
            using (var app = NewApp())
            {
                var vm = new VmWinSCardSelector();
                vm.UpdateCardReader();
                Assert.Equal("Virtual eGK Reader 0 (nicht vorhanden)", vm.Cards.Single().DisplayingName);
                Assert.False(vm.IsSelectedCardValid);
                Assert.Equal(ScError.RemovedCard, Assert.Throws<EnumException<ScError>>(() => vm.ReadSelectedCardInfo()).HResult);
            }
            AApp.Clear();
        }
    }
}
