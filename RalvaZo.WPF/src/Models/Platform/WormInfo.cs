using System;
using System.Runtime.InteropServices;
using RalvaZo.Models.Data;

namespace RalvaZo.WPF.Models.Platform
{
    /// <summary>
    /// Native info object of a TSE; Refresh reads the device state into it.
    /// </summary>
    public class WormInfo : ADisposable
    {
        [DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_info_new")]
        private static extern IntPtr worm_info_new(IntPtr context);

        [DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_info_free")]
        private static extern void worm_info_free(IntPtr info);

        [DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_info_read")]
        private static extern int worm_info_read(IntPtr info);

        private readonly IntPtr rInfo;

        public WormInfo(IntPtr context)
        {
            rInfo = worm_info_new(context);
            if (IntPtr.Zero == rInfo)
                throw MsgCode.IsEmpty.TryGetException(nameof(WormInfo));
        }

        public void Refresh() => worm_info_read(rInfo).ToWormError().Throw();

        protected override void OnDisposing(bool isDisposingManagedResources) => worm_info_free(rInfo);
    }

    /// <summary>
    /// One entry of the TSE store. The native iterator passes from an entry to
    /// the next one and is freed at the end of the store or on an error.
    /// </summary>
    public class WormEntry
    {
        [DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_entry_new")]
        private static extern IntPtr worm_entry_new(IntPtr context);

        [DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_entry_free")]
        private static extern void worm_entry_free(IntPtr entry);

        [DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_entry_iterate_first")]
        private static extern int worm_entry_iterate_first(IntPtr entry);

        [DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_entry_iterate_next")]
        private static extern int worm_entry_iterate_next(IntPtr entry);

        [DllImport(WormApi32.cDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "worm_entry_isValid")]
        private static extern int worm_entry_isValid(IntPtr entry);

        private readonly IntPtr rEntry;

        private WormEntry(IntPtr entry) => rEntry = entry;

        /// <summary>
        /// Null when the store is empty.
        /// </summary>
        public static WormEntry first(WormAccess wormAccess)
        {
            var entry = worm_entry_new(wormAccess.worm_context);
            if (IntPtr.Zero == entry)
                throw MsgCode.IsEmpty.TryGetException(nameof(WormEntry));
            return Read(entry, worm_entry_iterate_first);
        }

        /// <summary>
        /// Null after the last entry.
        /// </summary>
        public WormEntry next() => Read(rEntry, worm_entry_iterate_next);

        private static WormEntry Read(IntPtr entry, Func<IntPtr, int> iterate)
        {
            try
            {
                iterate(entry).ToWormError().Throw();
                if (0 != worm_entry_isValid(entry))
                    return new WormEntry(entry);
            }
            catch
            {
                worm_entry_free(entry);
                throw;
            }
            worm_entry_free(entry);
            return null;
        }
    }

    /// <summary>
    /// Responses of the start and finish of one transaction.
    /// </summary>
    public class WormTransactionInfo
    {
        public WormTransactionResponseInfo Start { get; }
        public WormTransactionResponseInfo Finish { get; }

        public WormTransactionInfo(WormTransactionResponseInfo start, WormTransactionResponseInfo update, WormTransactionResponseInfo finish)
        {
            Start = start;
            Finish = finish;
        }
    }
}
