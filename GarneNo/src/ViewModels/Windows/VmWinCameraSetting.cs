/*
 * Wraps a camera VideoSetting for a settings window; applying saves it through the setting's
 * SaveCfg.
 */
using RalvaZo.Models.Items;
using GarneNo.Models.Media;
using GarneNo.Models.Platform;

namespace GarneNo.ViewModels.Windows
{
    public class VmWinCameraSetting : NotifyItem
    {
        public VideoSetting Setting { get; }

        public VmWinCameraSetting(VideoSetting setting)
        {
            Setting = setting;
        }
        /// <summary>
        /// Apply 버튼 클릭시 실행될 메서드입니다.
        /// </summary>
        public void TryApply()
        {
            // SaveSetting runs inside Ex.Try, which also receives App.Current.MsgBox.
            RalvaZo.Models.Ex.Try(SaveSetting,App.Current.MsgBox) ;
        }

        /// <summary>
        /// Cancel 버튼 클릭시 실행될 메서드입니다.
        /// </summary>
        public void TryCacel()
        {
            
        }
        private void SaveSetting()
        {
            Setting.SaveCfg();
        }
    }
}
