/*
 * Lets the user choose a smart card reader and reads the card in it. TryReadCardInfo refreshes the
 * reader list, reports an error when none is found, reads at once when exactly one exists, and
 * shows this window as a dialog to choose when there are several. While the window is loaded, the
 * view model is told to keep updating the reader list.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;
using GarneNo.Models.Platform;
using GarneNo.ViewModels.Windows;
using RalvaZo.WPF.Views.Windows;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneNo.Views.Windows {
    /// <summary>
    /// Interaction logic for winscardselector.xaml
    /// </summary>
    public partial class WinSCardSelector : ToolWindow {
        private readonly VmWinSCardSelector Vm;

        /// <summary>
        /// If creating the view model throws, a message is shown and construction stops before
        /// InitializeComponent, leaving Vm null.
        /// </summary>
        public WinSCardSelector() {
            try {
                Vm= new VmWinSCardSelector();
            }
            catch (Exception e) {
                App.Current?.MsgBox(e.Message, RalvaZo.Models.Data.MsgLevel.Error);
                return;
            }
            this.DataContext= Vm;
            InitializeComponent();
            this.ButtonItems.Add(ButtonItemYes);
            this.ButtonItems.Add(ButtonItemNo);
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        public void TryReadCardInfo() {
            try {
                // Covers the case where construction failed.
                if (Vm == null) return;
                Vm.UpdateCardReader();
                if (Vm.Cards.Count < 1) {
                    App.Current?.MsgBox("Kein Kartenleser erkannt!", RalvaZo.Models.Data.MsgLevel.Error);
                    return;
                }
                // With several cards, the card is read only if the dialog closes with true;
                // cancelling it aborts.
                if (Vm.Cards.Count > 1 && true != ShowDialog())
                    return;
                Vm.ReadSelectedCardInfo();
            } catch (Exception e) {
                App.Current?.MsgBox(e.Message, RalvaZo.Models.Data.MsgLevel.Error);
            }
        }

        protected override void OnYes(object sender, RoutedEventArgs e) {
            SelectCard();
        }

        private void OnSelectedCard(object sender, MouseButtonEventArgs e) {
            SelectCard();
        }

        /// <summary>
        /// The dialog closes with true only for a valid selected card; otherwise it stays open and
        /// asks for the card to be inserted.
        /// </summary>
        private void SelectCard() {
            if (Vm.IsSelectedCardValid)
                Close(true);
            else
                App.Current?.MsgBox("Es ist nicht vorhanden,Bitte legen Sie die Karte ein.",RalvaZo.Models.Data.MsgLevel.Error);
        }

        /// <summary>
        /// Reader updates run only while the window is shown.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e) {
            Vm.IsUpdateCardReader = true;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e) {
            Vm.IsUpdateCardReader= false;
        }
    }
}
