/*
 * Read-only log view that appends each line as a colored run to a single paragraph and scrolls to
 * the end. The object overload marshals onto the UI thread and sends exceptions to red output.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Diagnostics;

namespace RalvaZo.WPF.Views.UserControls
{
    public class LineViewer : RichTextBox
    {
        private readonly Paragraph rParagraph = new Paragraph();
        private readonly Brush BgOdd = Brushes.CadetBlue;
        private readonly Brush BgEven = Brushes.Bisque;

        public LineViewer()
        {
            Document = new FlowDocument( rParagraph );
            IsReadOnly = true;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
        private void Write( string s, Brush fg, Brush bg = null )
        {
            // With no explicit background, the stripe depends on the inline count. Each line adds
            // a run and a line break, so runs land at counts 0, 2, 4. Count 0 gives Bisque, 2
            // gives CadetBlue and 4 gives Bisque again, alternating per line.
            rParagraph.Inlines.Add(new Run(s) { Foreground = fg, Background = bg ?? (rParagraph.Inlines.Count % 4 == 0 ? BgEven : BgOdd) });
        }
        public void WriteLine( string s )
        {
            Write( s , Brushes.Black );
            rParagraph.Inlines.Add( new LineBreak() );
            ScrollToEnd();
        }
 
        public void WriteLine( System.Exception ex )
        {
            Write( Ex.GetMessage( ex ), Brushes.Red );
            rParagraph.Inlines.Add( new LineBreak() );
            ScrollToEnd();
        }

        public void WriteLine( object line )
        {            
            // Dispatcher.Invoke waits for the UI thread, so this overload can be called from other
            // threads. The string and exception overloads change the document directly and need
            // the UI thread.
            if( line is System.Exception ex )
            {
                Dispatcher.Invoke( () => WriteLine( ex ) );
            }
            else
            {
                string s = Trace.ParseLine( line );            
                Dispatcher.Invoke( () => WriteLine( s ) ); 
            }
        }
    }
}
