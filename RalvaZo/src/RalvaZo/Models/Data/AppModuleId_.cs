namespace RalvaZo.Models.Data
{
    #region 程式進入點模組名稱列舉定義
    /// <summary>
    /// 程式進入點模組名稱列舉定義
    /// <para>此列舉常見於整合管理的業務系統</para>
    /// </summary>
    [System.Obsolete("deprecated, NordazaTM is dead, no single-UCI app now")]
    public enum AppModuleId
    {
        /// <summary>
        /// 一般整合管理客戶端啟動狀態
        /// </summary>
        Client,

        /// <summary>
        /// 餐廳桌邊點餐系統啟動狀態
        /// </summary>
        Tafel
    }
    #endregion

    #region 星期用的列舉定義
    /// <summary>
    /// 星期，一到七
    /// </summary>
    [System.Obsolete("deprecated, No longer needed, used in NordazaTM")]
    public enum DayNumberOfWeek
    {
        /// <summary>
        /// 星期一
        /// </summary>
        Monday = 1,
        
        /// <summary>
        /// 星期二
        /// </summary>
        Tuesday = 2,
        
        /// <summary>
        /// 星期三
        /// </summary>
        Wednesday = 3,
        
        /// <summary>
        /// 星期四
        /// </summary>
        Thursday = 4,
        
        /// <summary>
        /// 星期五
        /// </summary>
        Friday = 5,
        
        /// <summary>
        /// 星期六
        /// </summary>
        Saturday = 6,
        
        /// <summary>
        /// 星期日
        /// </summary>
        Sunday = 7,
    }
    #endregion
    
    #region 資料庫 API 種類列舉定義
    /// <summary>
    /// 資料庫 API 種類
    /// </summary>
    public enum DbApi
    {
        /// <summary>
        /// 使用 M 語言之資料庫 API
        /// </summary>
        Msm,

        /// <summary>
        /// 使用 C# SQL 之資料庫 API
        /// </summary>
        Nordaza,

        /// <summary>
        /// 非使用標準 API 方式工作
        /// </summary>
        [System.Obsolete("deprecated, no longer needed, created for android service in NordazaApp")]
        Custom
    }
    #endregion
    
    #region 資料庫存取模式列舉定義
    /// <summary>
    /// 資料庫 API 存取模式
    /// </summary>
    public enum DbDataReadMode
    {
        /// <summary>
        ///僅索引
        /// </summary>
        Indice = 1,

        /// <summary>
        /// 僅值
        /// </summary>
        Value = 2,

        /// <summary>
        /// 索引+值
        /// </summary>
        Both = 3
    }
    #endregion
    
    #region 螢幕方位的列舉定義
    /// <summary>
    /// 螢幕方位
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// 左邊
        /// </summary>
        Left = 0x1,
        
        /// <summary>
        /// 上面
        /// </summary>
        Top = 0x2,
        
        /// <summary>
        /// 右邊
        /// </summary>
        Right = 0x4,
        
        /// <summary>
        /// 下面
        /// </summary>
        Bottom = 0x8
    }
    #endregion
    
    #region 常見訊息 Image 圖型操控定義
    /// <summary>
    /// 常見訊息的圖型操控定義
    /// </summary>
    public enum ImageDialogIndex
    {
        /// <summary>
        /// 虛擬，未指定使用者按的鈕
        /// </summary>
        Dummy = 0,

        /// <summary>
        /// 取消
        /// </summary>
        Cancel = 1,
        
        /// <summary>
        /// 回復
        /// </summary>
        Back = 2,
        
        /// <summary>
        /// 前進
        /// </summary>
        Next = 3,
        
        /// <summary>
        /// 折疊資料夾
        /// </summary>
        FolderClose = 4,
        
        /// <summary>
        /// 開面資料夾
        /// </summary>
        FolderOpen = 5,
        
        /// <summary>
        /// 表格
        /// </summary>
        Table = 6,
        
        /// <summary>
        /// 月曆
        /// </summary>
        Canlendar = 49,
        
        /// <summary>
        /// 訊息
        /// </summary>
        Message = 51
    }
    #endregion

    #region 布局顯示模式
    /// <summary>
    /// 布局顯示模式
    /// </summary>
    public enum LayoutViewMode
    {
        /// <summary>
        /// 緊密
        /// </summary>
        Compact,

        /// <summary>
        /// 正常
        /// </summary>
        Normal,

        /// <summary>
        /// 擴張
        /// </summary>
        Expanded
    }
    #endregion
    
    #region UI 執行平台的列舉定義
    /// <summary>
    /// 執行平台的列舉定義
    /// <para>列舉
    /// <see cref="All"/>使用於訊號傳送之類，表示要廣播到全部平台的語意用途。
    /// </para>
    /// </summary>
    public enum MobilePlatform
    {
        /// <summary>
        /// 全部平台
        /// </summary>
        All,

        /// <summary>
        /// 蘋果 iOS 系統
        /// </summary>
        iOS,

        /// <summary>
        /// 安卓 Android 系統
        /// </summary>
        Android,

        /// <summary>
        /// 微軟 UWP 系統
        /// </summary>
        UWP,

        /// <summary>
        /// 蘋果 macOS 系統
        /// </summary>
        macOS,

        /// <summary>
        /// GTK 系統
        /// </summary>
        GTK,

        /// <summary>
        /// Tizen 系統
        /// </summary>
        Tizen,

        /// <summary>
        /// 微軟 WPF 系統
        /// </summary>
        WPF
    }
    #endregion
    
    #region 訊息方塊型態列舉
    /// <summary>
    /// 訊息方塊型態列舉
    /// </summary>
    public enum MsgButton
    {
        /// <summary>
        /// 單一「確定」
        /// </summary>
        OK = 0x1,
        
        /// <summary>
        /// 「確定」及「取消」
        /// </summary>
        OKCancel = 0x3,
        
        /// <summary>
        /// 「是」及「否」
        /// </summary>
        YesNo = 0xC,
        
        /// <summary>
        /// 「是」、「否」及「取消」
        /// </summary>
        YesNoCancel = 0x4
    }
    #endregion
}
