/*
 * Tests RalvaZo helpers that need no server: command line parsing, the file of bundled PNGs,
 * encryption, localised messages, and the framing of database requests and replies. The last two
 * tests give DbStream a ReplayStream, which serves prepared reply bytes and records what is
 * written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using RalvaZo.Models.Cryptor;
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Status;
using RalvaZo.Models.Utils;
using Xunit;

namespace Security.Tests
{
    public class RalvaZoTests
    {
        [Fact]
        public void CmdLineArgsReadsAFullCommandLine()
        {
            // The first word without a switch becomes the memo; /SSL selects TLS 1.2 and /api 1
            // the Nordaza api.
            var a = new CmdLineArgs("MEMO1 /u admin /p geheim /m TAF /j 2024 /ip 127.0.0.1 /port 4711 /SSL /api 1");
            Assert.Equal(("admin", "geheim", "TAF", "2024", "127.0.0.1"), (a.szUser, a.szPass, a.szUCI, a.szYear, a.szIP));
            Assert.Equal(4711, a.Port);
            Assert.Equal(SslProtocols.Tls12, a.SslProtocol);
            Assert.Equal(DbApi.Nordaza, a.Api);
            Assert.Equal("MEMO1", a.Memo);
        }

        /// <summary>
        /// Names each entry by its key, takes the value as PNG bytes and writes to the given path.
        /// </summary>
        private class PngBuilder : BinDataPngBuilder<KeyValuePair<string, byte[]>>
        {
            private readonly string rPath;
            public PngBuilder(string path) { rPath = path; }
            protected override string FilePath => rPath;
            protected override string GetName(KeyValuePair<string, byte[]> t) => t.Key;
            protected override byte[] GetBuffer(KeyValuePair<string, byte[]> t) => t.Value;
        }

        [Fact]
        public void BinDataPngWrittenAndReadBack()
        {
            var path = Path.GetTempFileName();
            var png1 = ImageExt.PngHeaders.Concat(new byte[] { 1, 2, 3 }).ToArray();
            var png2 = ImageExt.PngHeaders.Concat(new byte[] { 9, 8 }).ToArray();
            // Writes both buffers into one file; the parser counts 2 and returns the second at
            // index 1.
            new PngBuilder(path).SetAll(new List<KeyValuePair<string, byte[]>> { new("a", png1), new("b", png2) });

            var parser = new BinDataPngStreamParser(() => File.OpenRead(path));
            Assert.Equal(2, parser.GetCount());
            Assert.Equal(png2, ((MemoryStream)parser.GetAt(1)).ToArray());

            // A lone PNG is not such a file, so TryGetCount reports 0.
            File.WriteAllBytes(path, png1);
            Assert.Equal(0, parser.TryGetCount());
            File.Delete(path);
        }

        [Fact]
        public void CryptorRoundTrip()
        {
            var enc = NordazaCryptor.Encrypt("Kennwort äöü");
            Assert.NotEqual("Kennwort äöü", enc);
            Assert.Equal("Kennwort äöü", NordazaCryptor.Decrypt(enc));
        }

        [Fact]
        public void MsgCodeTextFollowsTheUiLanguage()
        {
            var old = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                Assert.Equal("Datei kann nicht gefunden werden!", MsgCode.NotFound.GetMessage("Datei"));
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                Assert.Equal("File can not be found!", MsgCode.NotFound.GetMessage("File"));
                Assert.IsType<FileNotFoundException>(MsgCode.FileNotFound.TryGetException("x"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = old;
            }
        }

        /// <summary>A stream that replays a server's reply and records what the client wrote.</summary>
        private class ReplayStream : MemoryStream
        {
            public readonly MemoryStream Written = new MemoryStream();
            /// <summary>
            /// Reads come from the reply buffers joined in order.
            /// </summary>
            public ReplayStream(params byte[][] reply) : base(reply.SelectMany(x => x).ToArray()) { }
            /// <summary>
            /// Writes go to Written instead of the read buffer, so the request does not overwrite
            /// the reply still to be read.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count) => Written.Write(buffer, offset, count);
        }

        /// <summary>
        /// Encodes with the single-byte code page 1252.
        /// </summary>
        private static byte[] B(string s) => Encoding.GetEncoding(1252).GetBytes(s);

        [Fact]
        public void QueryIsFramedAndItsReplyParsed()
        {
            // 299 characters plus the op byte make 300; the first bytes written, 44 and 1, are 44
            // + 1 * 256 = 300 low byte first, followed by C for Change.
            var big = new string('x', 299);
            // The reply is flag 1 followed by a zero byte.
            var s = new ReplayStream(B("1"), new byte[] { 0 });
            new DbStream(s).WriteAndRead(DBEnums.NordazaDbCsIaOp.Change, big);
            Assert.Equal(new byte[] { 44, 1, (byte)'C' }, s.Written.ToArray().Take(3));
        }

        [Fact]
        public void ReplyErrorsAreRaised()
        {
            // Flag 1 with output but no delimiter after it must raise the no-delimiter message.
            var noDelimiter = new ReplayStream(B("1Ausgabe"), new byte[] { 0, 0, 0 });
            var ex = Assert.ThrowsAny<Exception>(() => new DbStream(noDelimiter).WriteAndRead(DBEnums.NordazaDbCsIaOp.Query, "W 1"));
            Assert.Equal(MsgCode.ServerRespondedNoErrorDelimiter.GetMessage(), ex.Message);

            // Flag 0 marks an error reply.
            var flag = new ReplayStream(B("0"), new byte[] { 0, 0, 0 });
            ex = Assert.ThrowsAny<Exception>(() => new DbStream(flag).WriteAndRead(DBEnums.NordazaDbCsIaOp.Query, "W 1"));
            Assert.Equal(MsgCode.ServerRespondedErrorFlag.GetMessage(), ex.Message);
        }
    }
}
