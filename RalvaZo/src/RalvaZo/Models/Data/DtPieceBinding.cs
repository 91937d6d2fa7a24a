using System;

namespace RalvaZo.Models.Data
{
    /// <summary>
    /// 单纯取数据，不用过多的参与其它动作
    /// </summary>
    [Obsolete("deprecated, No longer needed, used in NordazaApp, but later binding was removed")]
    public class DtPieceBinding : PropBinding
    {
        /// <summary>
        /// 本数据表绑定哪个列的数据
        /// </summary>
        public int PieceIndex { get; set; }

    }
}
