/*
 * Shows a modal message through a single VmMsgBox that is also the DataContext. Each Show overload
 * fills the view model and then returns DoModal's result.
 */
using RalvaZo.Models.Data;
using GarneNo.Models.Platform;
using GarneNo.ViewModels.Windows;
using System.Windows;

namespace GarneNo.Views.Windows
{
    /// <summary>
    /// Interaction logic for MsgBox.xaml
    /// </summary>
    public partial class MsgBox : Controls.Window
    {
        private VmMsgBox Vm { get; } = new VmMsgBox();

        public MsgBox()
        {
            DataContext = Vm;
            InitializeComponent();
        }

        public bool Show(string content, string title = "", MsgLevel msgLvl = MsgLevel.RY)
        {
            Vm.Content = content;
            // An empty or null title falls back to the application title.
            Vm.Title = string.IsNullOrEmpty(title) ? App.Current.AppTitle : title;
            Vm.Level = msgLvl;
            return DoModal();
        }
        /// <summary>
        /// The title comes from the message item, and the content and level are taken from the item
        /// through Vm.MsgItem.
        /// </summary>
        public bool Show(RalvaZo.Models.Items.MsgItem msg)
        {
            Vm.Title = msg.Title;
            Vm.MsgItem = msg;
            return DoModal();
        }
    }
}
