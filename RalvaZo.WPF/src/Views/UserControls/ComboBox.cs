/*
 * ComboBox that hides the base selection event behind one whose subscribers can veto a change. The
 * base event is relayed through a wrapper argument, and a veto puts the previously selected item
 * back.
 */
using System.Linq;
using System.Windows.Controls;

namespace RalvaZo.WPF.Views.UserControls
{
    public class ComboBox : System.Windows.Controls.ComboBox
    {
        public event PreventableSelectionChangedEventHandler SelectionChanged;

        public ComboBox()
        {
            base.SelectionChanged += ComboBox_SelectionChanged;
        }

        private void ComboBox_SelectionChanged( object sender , SelectionChangedEventArgs e )
        {
            if( SelectionChanged == null )
                return;

            var pcea = new PreventableSelectionChangedEventArgs( e );
            SelectionChanged( sender , pcea );
            
            if( pcea.Prevent )
            {
                // The handler is detached while restoring so the restoring change is not relayed
                // again. The first removed item is the one selected before, or null when nothing
                // was, as on a first selection, which then clears the selection.
                base.SelectionChanged -= ComboBox_SelectionChanged;
                SelectedItem = e.RemovedItems.Cast<object>().ElementAtOrDefault(0);
                base.SelectionChanged += ComboBox_SelectionChanged;
            }
        }

        public delegate void PreventableSelectionChangedEventHandler(object sender, PreventableSelectionChangedEventArgs e);
    }

    public class PreventableSelectionChangedEventArgs
    {
        public PreventableSelectionChangedEventArgs( SelectionChangedEventArgs ea )
        {
            EventArgs = ea;
        }

        public SelectionChangedEventArgs EventArgs { get; }     

        public bool Prevent { get; set; }
    }
}
