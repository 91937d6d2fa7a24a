/*
 * Runs the jobs of GarneNo's windows through their view models and database classes, without WPF:
 * desktop styles, changing client and year, and the menu tree. OnlineApp, also used by
 * GarneNoDbUsageTests, builds the app from the server fixture with optional extra seed, logs in,
 * opens and selects the first module, and checks that the user is online. Callers dispose the app,
 * and Dispose clears the current application.
 */
using System;
using System.Drawing;
using System.Linq;
using GarneNo.Models.Data;
using GarneNo.Models.Platform;
using GarneNo.ViewModels.Windows;
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using Xunit;
using Target = RalvaZo.Models.Data.DesktopInfo.DesktopStyleTarget;

namespace Security.Tests
{
    /// <summary>The jobs of GarneNo's screens, through the classes below each view (WPF does not run here).</summary>
    [Collection("db")]
    public class ScreenTests : IDisposable
    {
        private readonly NordazaServer rServer;
        public ScreenTests(NordazaServer server) { rServer = server; }
        public void Dispose() => AApp.Clear();

        /// <summary>GarneNo's App online as anna in module TAF (clients 101/102), client 102 and year 2024; tafSeed adds to TAF.</summary>
        internal static App OnlineApp(NordazaServer server, string tafSeed = "")
        {
            var app = server.NewApp(tafSeed: tafSeed);
            app.Login("anna", "geheim");
            app.ChangeUci(app.Ucis[0]);
            app.CurrentUciIndex.Value = 0;
            Assert.True(app.IsUserOnline.Value);
            return app;
        }

        [DbFact]
        public void DesktopStyleStoredAndMostSpecialReadBack()
        {
            using (var app = OnlineApp(rServer))
            {
                var du = app.DbUsage;
                // As DesktopOption stores what VmDesktopOption edited, and Desktop reads its style back.
                var all = new DesktopStyleInfo(new DesktopInfo { Target = Target.AllClient }) { Background = Color.FromArgb(255, 10, 20, 30), FontFamilyName = "Arial", FontSize = 11.2f, Image = "bg.png" };
                du.StoreDesktopInfo(all);
                // A second style for the current client only, with a colour alone.
                du.StoreDesktopInfo(new DesktopStyleInfo(new DesktopInfo { Target = Target.CurrentClient }) { Background = Color.FromArgb(255, 200, 0, 0) });
                Assert.Equal(new[] { Target.AllClient, Target.CurrentClient }, du.FetchDesktopStyleTargets());

                // Reading for the desktop picks the most specific stored target, here the current
                // client.
                var shown = new DesktopStyleInfo(du.FetchDesktopInfo(Target.Desktop));
                Assert.Equal(Target.CurrentClient, shown.Target);
                Assert.Equal(Color.FromArgb(255, 200, 0, 0), shown.Background);

                // With the client style removed, the all-clients style applies again.
                du.RemoveDesktopInfo(Target.CurrentClient);
                shown = new DesktopStyleInfo(du.FetchDesktopInfo(Target.Desktop));
                Assert.Equal(Target.AllClient, shown.Target);
                // The font size stored as 11.2 reads back as 12.
                Assert.Equal(new object[] { Color.FromArgb(255, 10, 20, 30), "Arial", 12f, "bg.png" }, new object[] { shown.Background, shown.FontFamilyName, shown.FontSize, shown.Image });
                // No style is stored for the current module, so null comes back.
                Assert.Null(du.FetchDesktopInfo(Target.CurrentUci));
            }
        }

        [DbFact]
        public void ClientAndYearSwitched()
        {
            using (var app = OnlineApp(rServer))
            {
                var vm = new VmChangeClientAndYear();
                Assert.Equal(new[] { "101", "102" }, vm.Clients.Select(x => x.Index));
                // The login chose client 102, the second entry.
                Assert.Equal(1, vm.ClientSelectedIndex);
                // Years of client 101, newest first, with the first one selected.
                vm.FetchYears(vm.Clients[0]);
                Assert.Equal(new[] { "2024", "2023" }, vm.Years);
                Assert.Equal(0, vm.YearSelectedIndex);

                // What ChangeClientAndYear.DoModal does once confirmed.
                app.Data.CurrentClientIndex.Value = "101";
                app.Data.CurrentYear.Value = "2023";
                app.Data.UpdateTestedClientYear(true);

                var again = new VmChangeClientAndYear();
                Assert.Equal("101/2023", again.UserState.Client + "/" + again.UserState.Year);
                // A new view model starts on the stored client 101; client 102 has only 2024, so
                // index 0 stays selected.
                Assert.Equal(0, again.ClientSelectedIndex);
                again.FetchYears(again.Clients[1]);
                Assert.Equal(new[] { "2024" }, again.Years);
                Assert.Equal(0, again.YearSelectedIndex);
            }
        }

        [DbFact]
        public void MenuTreeBuiltFromServerData()
        {
            // Tree nodes under ^QME("ME",999) hold pieces joined by D, and group names are seeded
            // under ^QME("GROUP","D").
            const string cTree = ",^QME(\"ME\",999)=D_\"Start\",^QME(\"ME\",999,1)=D_\"Stamm\"_D_4,^QME(\"ME\",999,1,1)=\"KU\"_D_\"Kunden\"_D_2_D_D_D_D_\"3\""
                + ",^QME(\"ME\",999,1,2)=\"RE\"_D_\"Rechnungen\"_D_2,^QME(\"ME\",999,2)=\"LI\"_D_\"Liste\"_D_1,^QME(\"ME\",998,\"KU\")=\"\",^QME(\"ME\",998,\"LI\")=\"\""
                + ",^QME(\"GROUP\",\"D\",1)=\"Favoriten\",^QME(\"GROUP\",\"D\",2)=\"Extra\",^QME(\"GROUP\",\"D\",3)=\"Verkauf\"";
            using (var app = OnlineApp(rServer, cTree))
            {
                var du = app.DbUsage;
                // Id 0, Alle, is listed before the seeded groups.
                Assert.Equal(new[] { "0:Alle", "1:Favoriten", "2:Extra", "3:Verkauf" }, du.FetchMenuGroups().Select(x => x.Id + ":" + x.Name));
                // Makes menu 2 a favourite: it then reports group 1, Favoriten, while node 1,1
                // keeps its seeded group 3.
                du.SaveClassificationFav(new[] { "2" }.ToList());
                var groups = du.FetchMenuGroupIds(new[] { "1,1", "2" });
                Assert.Equal(new[] { 3 }, groups["1,1"]);
                Assert.Equal(new[] { 1 }, groups["2"]);
            }
        }
    }
}
