/*
 * Keeps the path and flags of a file slot, and fills slots by position in a list of them.
 * FileExists and AbsFilePath are read from the current FilePath on each access.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;
using System.Collections.Generic;
using System.IO;

namespace GarneNo.Models.Data
{
    public class RtfFileInfo
    {
        public bool HasDirectory { get; set; }
        public bool DoNotDelete { get; set; }

        public string FilePath { get; set; } = string.Empty;
        public bool FileExists => File.Exists(FilePath);
        public string AbsFilePath => new FileInfo(FilePath).FullName;

        public static List<RtfFileInfo> NewRtfFileInfos()
        {
            return new List<RtfFileInfo>();
        }

        /// <summary>
        /// Calls MakeSureCount(index + 1) before writing, then replaces whatever slot index held
        /// with a new entry that has only FilePath set. The result is that of Ex.Try, which is
        /// given AApp.Current.MsgBox.
        /// </summary>
        public static bool TryAddRtfFileInfo(List<RtfFileInfo> rtfFileInfos, int index, string filePath)
        {
            return Ex.Try(() =>
            {
                rtfFileInfos.MakeSureCount(index + 1);
                rtfFileInfos[index] = new RtfFileInfo { FilePath = filePath };
            }, AApp.Current.MsgBox);
        }
    }
}
