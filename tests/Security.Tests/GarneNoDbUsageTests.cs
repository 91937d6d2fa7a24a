/*
 * Checks the database calls behind the desktop, the menus and the function keys of the GarneNo
 * application. Each test logs in through ScreenTests.OnlineApp and may pass extra seed entries for
 * module TAF; these are appended to OnlineApp's seed, so each starts with a comma. Dispose clears
 * the current application after every test so the next OnlineApp starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using Xunit;

namespace Security.Tests
{
    /// <summary>GarneNoDbUsage against the database stand-in, used by GarneNo's App online in module TAF.</summary>
    [Collection("db")]
    public class GarneNoDbUsageTests : IDisposable
    {
        private readonly NordazaServer rServer;
        public GarneNoDbUsageTests(NordazaServer server) { rServer = server; }
        public void Dispose() => AApp.Clear();

        [DbFact]
        public void DesktopItemsSavedAndFetchedBack()
        {
            using (var app = ScreenTests.OnlineApp(rServer))
            {
                var du = app.DbUsage;
                // A fresh login has no desktop items.
                Assert.Empty(du.FetchDesktopItems());
                var culture = CultureInfo.CurrentCulture;
                // Saves under German number formatting, so a comma decimal separator is in effect
                // while 37.6 is written.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    du.SaveDesktopItems(new List<DesktopBaseItem>
                    {
                        new DesktopBaseItem(37.6, 40) { Memo = "KU", Name = "Kunden \"A\"", Iimage = "5", Para = "P1" },
                        new DesktopBaseItem(0, 80) { Memo = "RE", Name = "Rechnungen" },
                    });
                }
                finally { CultureInfo.CurrentCulture = culture; }
                // One item saved alone replaces the item with its memo; a memo not on the desktop is added after the last.
                du.SaveDesktopItem(new DesktopBaseItem(1, 2) { Memo = "RE", Name = "Belege", Iimage = "3" });
                // LI is not on the desktop yet, so it is appended; its missing image reads back as
                // 0 and its missing Para as empty.
                du.SaveDesktopItem(new DesktopBaseItem(3, 4) { Memo = "LI", Name = "Liste" });

                Assert.Equal(new[] { "KU|Kunden \"A\"|5|P1|37.6|40", "RE|Belege|3||1|2", "LI|Liste|0||3|4" },
                    du.FetchDesktopItems().Select(x => string.Join("|", x.Memo, x.Name, x.Iimage, x.Para, x.X, x.Y)));
                // Saving an empty list removes every stored item.
                du.SaveDesktopItems(new List<DesktopBaseItem>());
                Assert.Empty(du.FetchDesktopItems());
            }
        }

        [DbFact]
        public void MenusOfTheUserGroupFetched()
        {
            // Menu entries for two groups: 998 has KU, with parameter pieces, LI and an entry 7
            // without text; 999 has RE.
            const string cMenus = ",^QME(\"ME\",998,\"KU\")=\"Kunden\",^(\"KU\",\"P\")=\"J\"_D_\"ART\"_D_\"KU2\",^QME(\"ME\",998,\"LI\")=\"Liste\",^QME(\"ME\",998,7)=\"\",^QME(\"ME\",999,\"RE\")=\"Rechnungen\"";
            using (var app = ScreenTests.OnlineApp(rServer, cMenus))
            {
                // Only KU and LI come back as memo and name: RE lies under group 999 and entry 7
                // has no text.
                Assert.Equal(new[] { "KU Kunden", "LI Liste" }, app.DbUsage.FetchMenus());
                Assert.Equal(new[] { "J", "ART", "KU2" }, app.DbUsage.FetchMemoParas("KU"));
                Assert.Empty(app.DbUsage.FetchMemoParas("LI"));
            }
        }

        [DbFact]
        public void FunctionKeysOfADialogFetched()
        {
            // F5 holds name and tip split at ;, F7 starts with [ and has further pieces after
            // empty ones, and X1 holds a * followed by a command whose output, Sonder, becomes
            // name and tip.
            const string cKeys = ",^QM(\"AB\",0,\"FKT\",\"F5\")=\"Neu;Neuen Satz anlegen\",^(\"F7\")=\"[Drucken\"_D_D_D_D_D_D_3_D_D_\"2/Ausgabe/7\",^(\"X1\")=\"*W \"\"Sonder\"\"\"";
            using (var app = ScreenTests.OnlineApp(rServer, cKeys))
            {
                var du = app.DbUsage;
                var keys = du.FetchMdiFKeys("\"AB\"");
                // Nine slots come back, and slots without data are present, empty and disabled; F5
                // lands at 0, F7 at 2, X1 at 8.
                Assert.Equal(9, keys.Count);
                Assert.Equal(new[] { "0:Neu:Neuen Satz anlegen:True", "1:::False", "2:Drucken:Drucken:True", "8:Sonder:Sonder:True" },
                    keys.Where((x, i) => i < 3 || i == 8).Select(x => $"{x.Id}:{x.Name}:{x.Tip}:{x.IsEnabled}"));
                // MenuName puts the tip in parentheses after the name.
                Assert.Equal("Neu (Neuen Satz anlegen)", keys[0].MenuName);
                Assert.Equal(new object[] { true, 3, 2, "Ausgabe", 7 }, new object[] { keys[2].NeedSeparator, keys[2].ImageId, keys[2].GroupId, keys[2].GroupName, keys[2].GroupImageId });

                // %FUNK holds the current key state: $C(127) splits it into enabled and checked, J
                // meaning set, N unset, and a missing second piece reading as unchecked.
                du.QueryDb("K %FUNK S %FUNK(\"F6\")=\"N\"_$C(127)_\"J\",%FUNK(\"X2\")=\"J\"");
                Assert.Equal(new[] { "F6:False:True", "X2:True:False" }, du.FetchMdiFKeyInfos().Select(x => $"{x.Type}{x.Id}:{x.IsEnabled}:{x.IsChecked}"));
            }
        }
    }
}
