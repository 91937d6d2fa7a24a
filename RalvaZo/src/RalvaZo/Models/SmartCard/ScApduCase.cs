using System.ComponentModel;

namespace RalvaZo.Models.SmartCard
{
    /// <summary>
    /// Represents the four cases specified by the iso_78 standard protocol
    /// </summary>
    public enum ScApduCase
    {
        /// <summary>
        /// Header
        /// </summary>
        [Description("Header")]
        Case1 = 1,

        /// <summary>
        ///  Header|Le
        /// </summary>
        [Description("Header|Le")]
        Case2Short,

        /// <summary>
        ///  Header|Lc|Data
        /// </summary>
        [Description("Header|Lc|Data")]
        Case3Short,

        /// <summary>
        ///  Header|Lc|Data|Le
        /// </summary>
        [Description("Header|Lc|Data|Le")]
        Case4Short,

        /// <summary>
        ///  Header|Le(2)
        /// </summary>
        [Description("Header|Le(2)")]
        Case2Extended,

        /// <summary>
        ///  Header|Lc(2)|Data
        /// </summary>
        [Description("Header|Lc(2)|Data")]
        Case3Extended,

        /// <summary>
        ///  Header|Lc(2)|Data|Le(2)
        /// </summary>
        [Description("Header|Lc(2)|Data|Le(2)")]
        Case4Extended
    }
}
