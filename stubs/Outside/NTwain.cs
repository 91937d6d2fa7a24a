// Stand-in for the NTwain library (not served here): only the members GarneNo calls; one scanner source that delivers a generated page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using NTwain.Data;

namespace NTwain.Data
{
    [Flags]
    public enum DataGroups
    {
        Control = 1,
        Image = 2
    }

    public enum ReturnCode
    {
        Success,
        Failure
    }

    public enum ConditionCode
    {
        Success,
        Bummer
    }

    public enum SourceEnableMode
    {
        NoUI,
        ShowUI
    }

    public class TWIdentity
    {
        private TWIdentity(DataGroups dataGroup, string productName)
        {
            DataGroup = dataGroup;
            ProductName = productName;
        }

        public DataGroups DataGroup { get; }
        public string ProductName { get; }

        /// <summary>
        /// Fills in only the data groups and the assembly name as product name; NTwain's identity
        /// also carries version and manufacturer details.
        /// </summary>
        public static TWIdentity CreateFromAssembly(DataGroups supportedGroups, Assembly assembly) =>
            new TWIdentity(supportedGroups | DataGroups.Control, assembly?.GetName().Name ?? string.Empty);
    }
}

namespace NTwain
{
    public class PlatformInfo
    {
        public static PlatformInfo Current { get; } = new PlatformInfo();
        /// <summary>
        /// Stored but read by nothing here; NTwain uses it to choose the newer data source manager.
        /// </summary>
        public bool PreferNewDSM { get; set; }
    }

    public class TransferErrorEventArgs : EventArgs
    {
        internal TransferErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        /// <summary>
        /// Both are fixed failure codes whatever the exception was; NTwain's arguments carry the
        /// source's actual status.
        /// </summary>
        public ConditionCode SourceStatus => ConditionCode.Bummer;
        public ReturnCode ReturnCode => ReturnCode.Failure;
    }

    public class DataTransferredEventArgs : EventArgs
    {
        private readonly int rLength;

        internal DataTransferredEventArgs(IntPtr nativeData, int length)
        {
            NativeData = nativeData;
            rLength = length;
        }

        // The page as BMP file bytes, valid during the event.
        public IntPtr NativeData { get; }
        public string FileDataPath => null;

        public Stream GetNativeImageStream()
        {
            var bytes = new byte[rLength];
            Marshal.Copy(NativeData, bytes, 0, rLength);
            return new MemoryStream(bytes);
        }
    }

    public class DataSource
    {
        private readonly TwainSession rSession;

        internal DataSource(TwainSession session, int id, string name)
        {
            rSession = session;
            Id = id;
            Name = name;
        }

        public int Id { get; }
        public string Name { get; }

        // Returns at once; the page and the end of the session follow on the caller's synchronization context.
        public ReturnCode Enable(SourceEnableMode mode, bool modal, IntPtr windowHandle)
        {
            if (rSession.State != 4)
                return ReturnCode.Failure;
            rSession.State = 5;
            rSession.rContext.Post(_ => rSession.Transfer(), null);
            return ReturnCode.Success;
        }

        public ReturnCode Close() => rSession.CloseSource(this);
    }

    // States as in TWAIN: 2 manager loaded, 3 open, 4 source open, 5 source enabled, 6 transferring.
    public class TwainSession
    {
        internal readonly SynchronizationContext rContext = SynchronizationContext.Current ?? new SynchronizationContext();

        /// <summary>
        /// The identity is ignored and no data source manager is loaded; Open and Close only move
        /// the state between 2 and 3.
        /// </summary>
        public TwainSession(TWIdentity appId)
        {
        }

        public event EventHandler SourceDisabled;
        public event EventHandler<TransferErrorEventArgs> TransferError;
        public event EventHandler<DataTransferredEventArgs> DataTransferred;

        public int State { get; internal set; } = 2;
        public DataSource CurrentSource { get; private set; }

        public ReturnCode Open() => Step(2, 3);

        public ReturnCode Close() => Step(3, 2);

        /// <summary>
        /// Yields one fixed scanner once the session is open, instead of the sources the manager
        /// lists.
        /// </summary>
        public IEnumerable<DataSource> GetSources()
        {
            if (State >= 3)
                yield return new DataSource(this, 1, "Stand-in Scanner");
        }

        public ReturnCode OpenSource(int id)
        {
            if (State != 3 || id != 1)
                return ReturnCode.Failure;
            CurrentSource = new DataSource(this, id, "Stand-in Scanner");
            State = 4;
            return ReturnCode.Success;
        }

        internal ReturnCode CloseSource(DataSource source)
        {
            if (source != CurrentSource || State != 4)
                return ReturnCode.Failure;
            CurrentSource = null;
            State = 3;
            return ReturnCode.Success;
        }

        private ReturnCode Step(int from, int to)
        {
            if (State != from)
                return ReturnCode.Failure;
            State = to;
            return ReturnCode.Success;
        }

        // One A4 page at 150 dpi with grey text bars, handed over as a BMP, then the source disables itself.
        internal void Transfer()
        {
            if (State != 5)
                return;
            State = 6;
            var data = IntPtr.Zero;
            Exception error = null;
            try
            {
                byte[] bmp;
                using (var page = new Bitmap(1240, 1754, PixelFormat.Format24bppRgb))
                using (var stream = new MemoryStream())
                {
                    page.SetResolution(150, 150);
                    using (var g = Graphics.FromImage(page))
                    {
                        g.Clear(Color.White);
                        for (var line = 0; line < 40; line++)
                            g.FillRectangle(Brushes.DimGray, 150, 200 + line * 34, 940 - (line * 137 % 400), 14);
                    }
                    page.Save(stream, ImageFormat.Bmp);
                    bmp = stream.ToArray();
                }
                data = Marshal.AllocHGlobal(bmp.Length);
                Marshal.Copy(bmp, 0, data, bmp.Length);
                DataTransferred?.Invoke(this, new DataTransferredEventArgs(data, bmp.Length));
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                if (data != IntPtr.Zero)
                    Marshal.FreeHGlobal(data);
            }
            State = 4;
            if (error != null)
                TransferError?.Invoke(this, new TransferErrorEventArgs(error));
            if (State == 4)
                SourceDisabled?.Invoke(this, EventArgs.Empty);
        }
    }
}
