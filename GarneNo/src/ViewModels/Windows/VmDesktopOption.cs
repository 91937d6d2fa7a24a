/*
 * Edits the desktop style for each target in an options window and previews the changes. The
 * constructor loads one DesktopInfo per nonzero DesktopStyleTarget from the database, or a blank
 * one, keeps these as the originals and wraps each in a DesktopStyleInfo with a descending
 * priority. StyleTarget picks which of them DsktpInfo exposes. That info's PropertyChanged drives
 * OnPropertyChanged, which syncs the image list, pushes a preview to the DsktpBg view model and
 * refreshes the derived flags. StoreDesktopInfos writes the edited set back and deletes cleared
 * entries.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using RalvaZo.WPF.Models.Data;
using GarneNo.Models.Data;
using GarneNo.Models.Platform;
using GarneNo.Views;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Input;
using static RalvaZo.Models.Data.DesktopInfo;
using BGCOLOR = System.Drawing.Color;
using FTFAMILY = System.Drawing.FontFamily;
using FTSTYLE = System.Drawing.FontStyle;
namespace GarneNo.ViewModels.Windows
{
    public class VmDesktopOption : MsgNotifyItem
    {
        private DesktopStyleTarget styleTarget;
        public DesktopStyleTarget StyleTarget
        {
            get => styleTarget;
            set
            {
                // DsktpInfo is computed from StyleTarget, so the old info must be captured before
                // the field changes in order to unsubscribe from it.
                GarneNo.Models.Data.DesktopStyleInfo dsi = DsktpInfo;
                if (SetProperty(ref styleTarget, value))
                {
                    dsi.PropertyChanged -= OnPropertyChanged;
                    DsktpInfo.PropertyChanged += OnPropertyChanged;
                    NotifyPropertyChanged(nameof(DsktpInfo));
                    NotifyPropertyChanged(nameof(IsDsktpInfoChanged));
                    // Assigning Image to itself goes through its setter; the handler just attached
                    // answers an "Image" change by selecting the list entry and refreshing the
                    // preview.
                    DsktpInfo.Image = DsktpInfo.Image;
                }
            }
        }

        public GarneNo.Views.DesktopBg DsktpBg { get; }     
        public ObservableCollection<string> BgImages { get; }

        private int imageSelectedIndex;
        public int ImageSelectedIndex
        {
            get => imageSelectedIndex;
            set
            {
                if (SetProperty(ref imageSelectedIndex, value))
                {
                    // Index 0 is the "(Kein)" entry and a negative index means no selection; both
                    // clear the image. Index 1 writes the main entry's name, which
                    // VmDesktopBg.GetBitmapImage maps to its built-in image.
                    if (imageSelectedIndex < 1)
                    {
                        DsktpInfo.Image = string.Empty;
                    }
                    else
                    {
                        DsktpInfo.Image = BgImages[imageSelectedIndex];
                    }
                }
            }
        }

        private DesktopInfo[] DesktopInfosOrg { get; }
        public DesktopStyleInfo[] DesktopStyleInfos { get; }

        public ICommand CmdRemoveStyle { get; }
        /// <summary>
        /// Highest numeric Target among infos that still hold data. Max throws on an empty
        /// sequence, which happens when every info is cleared; none is the value Ex.Try is given
        /// for that case.
        /// </summary>
        public DesktopStyleTarget WillBeStyleTarget => Ex.Try(() =>
        {
            return (DesktopStyleTarget)DesktopStyleInfos.Where(x => !x.IsAllDataClr).Select(x => (int)x.Target).Max();
        }, DesktopStyleTarget.none);

       public int WillBeStyleTargetPriority => Ex.Try(() =>
        {
            var t = WillBeStyleTarget;
            // Priority of that target's info, or -1 when no info matches.
            return DesktopStyleInfos.FirstOrDefault(x => x.Target == t)?.Priority ?? -1;
        }, -1);
        /// <summary>
        /// Without a match, this returns a fresh DesktopStyleInfo that is not part of
        /// DesktopStyleInfos.
        /// </summary>
        public DesktopStyleInfo DsktpInfo => DesktopStyleInfos.FirstOrDefault(x => x.Target == StyleTarget) ?? new DesktopStyleInfo();
        /// <summary>
        /// Compares originals and edited infos pairwise by index, which relies on the constructor
        /// building both arrays in the same order and length.
        /// </summary>
        public bool IsDsktpInfoChanged => Enumerable.Range(0, DesktopInfosOrg.Length).Any(x => !DesktopInfosOrg[x].Equals(DesktopStyleInfos[x]));
       
        public RalvaZo.Models.Data.UserState UserState { get; } = new RalvaZo.Models.Data.UserState();
        public string CurrentClient => "Nur den aktuellen Mandanten (" + UserState.Client + ")";
        public string CurrentUci => "Nur den aktuellen UCI (" + UserState.Uci + ")";
        public string CurrentClientInCurrentUci => "Nur den aktuellen Mandanten (" + UserState.Client + ") in aktuellen UCI (" + UserState.Uci + ")";

        public VmDesktopOption()
        {

            {
                DsktpBg = new GarneNo.Views.DesktopBg();
                BgImages = new ObservableCollection<string>();
                BgImages.Add(VmDesktopBg.NordazaBackgroundEmpty);
                BgImages.Add(VmDesktopBg.NordazaBackgroundMain);

                var dbu = App.Current.DbUsage;

                // Enum.GetValues yields the targets sorted by value. Zero is skipped, and a target
                // with nothing stored gets an empty DesktopInfo, so each target has an entry.
                DesktopInfosOrg = Enum.GetValues(typeof(DesktopStyleTarget)).Cast<DesktopStyleTarget>().Where(x => (uint)x != 0)
                    .Select(x =>
                    {
                        var it = dbu.FetchDesktopInfo(x);
                        if (it == null)
                        {
                            it = new DesktopInfo();
                            it.Target = x;
                        }
                        return it;
                    }).ToArray();

                // Priorities count down in target order: three targets get 3, 2 and 1, and a
                // fourth would get 0.
                var priority = 3;
                DesktopStyleInfos = DesktopInfosOrg.Select(x =>
                {
                    var t = new DesktopStyleInfo(x);
                    t.Priority = priority--;
                    return t;
                }).ToArray();
            }
            // Goes through the StyleTarget setter, which attaches the change handler to that info
            // when the value differs from the current field.
            StyleTarget = WillBeStyleTarget;
            CmdRemoveStyle = new RalvaZo.WPF.Models.Data.RelayCommand(OnRemove, OnCanRemove);
        }
        private int GetIndexByTarget(object obj)
        {
            // A command parameter that is not a DesktopStyleTarget gives -1, which the callers
            // reject through IsIndexValidFor.
            if (obj is DesktopStyleTarget t)
            {
                return DesktopStyleInfos.IndexOf(x => x?.Target is DesktopStyleTarget y && y == t);
            }
            return -1;
        }
        private void OnRemove(object obj)
        {
            var index = GetIndexByTarget(obj);
            if (!index.IsIndexValidFor(DesktopStyleInfos))
            {
                return;
            }
            DesktopStyleInfos[index].ClearAllData();
            // Reassigns Image as in StyleTarget, so the change handler runs after the data is
            // cleared.
            DsktpInfo.Image = DsktpInfo.Image;
        }

        private bool OnCanRemove(object obj)
        {
            var index = GetIndexByTarget(obj);
            if (!index.IsIndexValidFor(DesktopStyleInfos))
            {
                return false;
            }
            // Removing is only offered for an info that still holds data.
            return !DesktopStyleInfos[index].IsAllDataClr;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ("Image".Equals(e.PropertyName))
            {
                AddAndSelectCurrentBgImage();
            }
            // Every property change of the shown info is previewed, not only image changes.
            DsktpBg.Vm.SetStyle(DsktpInfo, isPreview: true);
            NotifyPropertyChanged(nameof(IsDsktpInfoChanged));
            NotifyPropertyChanged(nameof(WillBeStyleTargetPriority));
        }

        public void StoreDesktopInfos()
        {
            // Cleared infos are deleted from the database instead of being stored.
            foreach (var t in DesktopStyleInfos)
            {
                if (t.IsAllDataClr)
                {
                    App.Current.DbUsage.RemoveDesktopInfo(t.Target);
                    continue;
                }
                App.Current.DbUsage.StoreDesktopInfo(t);
            }
        }

        /// <summary>
        /// When setting ImageSelectedIndex writes Image back, the handler calls this method again;
        /// the index is then unchanged, so SetProperty stops the cycle.
        /// </summary>
        private void AddAndSelectCurrentBgImage()
        {
            if (string.IsNullOrEmpty(DsktpInfo.Image))
            {
                ImageSelectedIndex = 0;
                return;
            }

            int i = BgImages.IndexOf(DsktpInfo.Image);
            if (i > -1)
            {
                ImageSelectedIndex = i;
                return;
            }
            // An image that is not yet listed is appended at the end and selected.
            i = BgImages.Count;
            BgImages.Add(DsktpInfo.Image);
            ImageSelectedIndex = i;
        }
        /// <summary>
        /// 배경색을 설정합니다.
        /// </summary>
        public void ChangeBg(BGCOLOR c)
        {
            // Only a real change updates the preview.
            if (c != DsktpInfo.Background)
            {
                DsktpInfo.Background = c;
                DsktpBg.Vm.SetStyle(DsktpInfo, isPreview: true);
            }
        }
        /// <summary>
        /// 글자색을 설정합니다.
        /// </summary>
        public void ChangeFg(BGCOLOR c)
        {
            if (c != DsktpInfo.Foreground)
                DsktpInfo.Foreground = c;
        }
        /// <summary>
        /// 글꼴 정보를 설정합니다.
        /// </summary>
        public void ChangeFt(System.Drawing.Font font)
        {
            // Compares by family name and size; Font.Name is the family name, so the family name
            // is what gets stored.
            if (font.FontFamily.Name.Equals(DsktpInfo.FontFamilyName) && font.Size == DsktpInfo.FontSize)
                return;

            DsktpInfo.FontFamilyName = font.Name;
            DsktpInfo.FontSize = font.Size;
        }
    }
}
