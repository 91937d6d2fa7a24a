/*
 * Builds one menu item per function-key group from the keys that have a name description, a group
 * other than NONE, and no drop-down definition. Each menu item gets the full key list, its group's
 * keys and the command handler.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarneNo.Models.Items;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;

namespace GarneNo.Views
{
    public partial class MdiToolMenu
    {
        private readonly RoutedEventHandler CmdHander;

        public List<MdiToolMenuItem> FKeyMenus { get; } = new List<MdiToolMenuItem>();

        public MdiToolMenu(RoutedEventHandler cmdHander)
        {
            DataContext = this;
            CmdHander = cmdHander;
            InitializeComponent();
            this.TryUpdateColorRescrFromDb();
        }

        public void ParseMenus(List<MdiFKeyItem> fKeys)
        {
            var dropDownInfos = App.Current.DbUsage.FetchMdiGroupDropDownBtInfos(fKeys
                    .Select(x => x.GroupId).Distinct().Where(x => x!=(int)MdiGroup.NONE).ToArray(), App.Current.CurrentUci.Key)
                .Where(x => x.ImageId != -2).ToList();

            var fKeyLists = fKeys.Where(x => x.HasNameDesc && x.GroupId!=(int)MdiGroup.NONE 
                && !dropDownInfos.Any(y=>y.GroupId==x.GroupId)).GroupBy(x => x.GroupId);

            // GroupBy yields each key once, so this finds at most one group and SingleOrDefault
            // does not throw.
            var singleGroup = fKeyLists.SingleOrDefault(x => x.Key == (int)MdiGroup.SINGLE);

            // The SINGLE group also gets its own menu, which holds only its own keys.
            foreach (var groupFKeys in fKeyLists)
            {
                var f = groupFKeys.ToList();
                // Keys of the SINGLE group are appended to every other group's list.
                if (singleGroup != null && groupFKeys.Key != (int)MdiGroup.SINGLE) f.AddRange(singleGroup);
                FKeyMenus.Add(new MdiToolMenuItem(fKeys, f, CmdHander));
            }
        }

    }
}
