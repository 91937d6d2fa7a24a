/*
 * Plays a media Uri in the window's player element and closes when playback ends or fails.
 * Playback starts only once the window is loaded and a source is set, whichever happens last. When
 * the media opens, the player is limited to the video's natural size and the window is recentered.
 */
using RalvaZo.Models.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using RalvaZo.WPF.Views.Windows;
using RalvaZo.Models;
using RalvaZo.Models.Utils;
using RalvaZo.Models.Platform;

namespace GarneNo.Views.Windows {
    /// <summary>
    /// Interaction logic for winmediaplayer.xaml
    /// </summary>
    public partial class WinMediaPlayer : ToolWindow {
        public WinMediaPlayer() {
            InitializeComponent();
            this.Loaded += WinMediaPlayer_Loaded;
        }

        private Uri mediaSource;
        public Uri MediaSource {
            get { return mediaSource; }
            set {
                mediaSource = value;
                // Before the window has loaded, TryPlaySource does nothing; the Loaded handler
                // calls it again.
                TryPlaySource();
            }
        }

        private void WinMediaPlayer_Loaded(object sender, RoutedEventArgs e) {
            TryPlaySource();
        }

        private void TryPlaySource() {
            // Errors from setting the source or starting playback are shown through MsgBox.
            Ex.Try((Action)(() => {
                if (this.IsLoaded && (MediaSource != null)) {
                    this.player.Source = MediaSource;
                    this.player.Play();
                }
            }), AApp.Current.MsgBox);
        }


        private void player_MediaOpened(object sender, RoutedEventArgs e) {
            int videoWidth = player.NaturalVideoWidth;
            int videoHeight = player.NaturalVideoHeight;
            // The natural size is read in the handler and applied on the main thread; centering is
            // queued after a further delay of 10 so that it uses the new size.
            AApp.TryInvokeOnMainThread((Action)(() => {
                this.player.MaxWidth = videoWidth;
                this.player.MaxHeight = videoHeight;
                AApp.TryInvokeOnMainThread(10, () => {
                    this.Center();
                });
            }));
        }

        private void CloseAfterMediaEnded() {
            Ex.Try(this.Close);
        }

        private void player_MediaEnded(object sender, RoutedEventArgs e) {
            AApp.TryInvokeOnMainThread(CloseAfterMediaEnded);
        }

        private void CloseAfterMediaFailed() {
            Ex.Try(this.Close);
        }


        private void player_MediaFailed(object sender, ExceptionRoutedEventArgs e) {
            AApp.Current.MsgBox(e.ErrorException);
            AApp.TryInvokeOnMainThread(CloseAfterMediaFailed);
        }

        /// <summary>
        /// Stopping the player on close ends playback of the current media.
        /// </summary>
        protected override void OnClosed(EventArgs e) {
            base.OnClosed(e);
            Ex.Try(player.Stop);
        }
    }
}
