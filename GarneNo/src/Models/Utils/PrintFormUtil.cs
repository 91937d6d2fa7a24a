/*
 * Exposes print-form settings as properties on a shared singleton, and each property runs a query
 * against the application's database connection every time it is read. The two NotDefined
 * properties are true only when the query writes exactly "0". OpenPdfApp returns the written text
 * as it is, and DoNotDeleteRtfFile returns false if its lookup throws.
 */
using RalvaZo.Models.DbUsage;
using static RalvaZo.Models.Ex;
using GarneNo.Models.Platform;
using System;

namespace GarneNo.Models.Utils
{
    public class PrintFormUtil
    {
        #region Properties 판
        public static readonly PrintFormUtil Instance = new PrintFormUtil();

        /// <summary>
        /// The connection is read from App.Current on every access and is never cached here.
        /// </summary>
        private NordazaDbUsage Du { get { return App.Current.DbUsage; } }

        public bool IsPrintWordNotDefined
        {
            get { return "0".Equals(Du.ExecuteTrace(@"W $D(^ZDR(%JOB,""SAVE"",""PRINTWORD""))", false)); }
        }

        public string OpenPdfApp
        {
            get { return Du.ExecuteTrace(@"W $G(^ZDR(%JOB,""SAVE"",""OPEN""))", false); }
        }

        public bool IsPdfDocNotDefined
        {
            get { return "0".Equals(Du.ExecuteTrace(@"W $D(^ZFOPDF(%MI,""PDF"",%FORM))", false)); }
        }

        public bool DoNotDeleteRtfFile
        {
            get { return Try(()=> Du.IsDefined(@"^ZFOPDF(%MI,""PDF"",%FORM,""ARBEITSKOPIE"")"),false); }
        }

        #endregion
    }
}
