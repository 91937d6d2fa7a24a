/*
 * Loads one image for a magnifier window, either from a local file or from a database, and exposes
 * it as ImageSource. The constructor picks the source. On the database side, the path is first
 * checked against a pattern, then spliced into a query whose text result is decoded from Base64
 * into image bytes. Both sources go through CreateBitmapImageAsImageSource, which reads the stream
 * fully so that it can be closed right afterwards.
 */
using RalvaZo.Models;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Platform;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;

namespace GarneNo.ViewModels.Windows
{
    public class VMImageMagnifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// One subscript: either a double-quoted string that uses "" for an embedded quote and has
        /// no control characters, or a signed decimal number such as -1.5 or .5.
        /// </summary>
        private const string GlobalSubscript = "(?:\"(?:[^\"\\x00-\\x1F]|\"\")*\"|-?(?:[0-9]+(?:\\.[0-9]*)?|\\.[0-9]+))";

        /// <summary>
        /// Accepts a caret, an optional %, a name starting with a letter, an open parenthesis and
        /// zero or more comma-separated subscripts, with no closing parenthesis, as in ^Img("a",2.
        /// </summary>
        private static readonly Regex OpenGlobalReference = new Regex(
            "^\\^%?[A-Za-z][A-Za-z0-9]*\\((?:" + GlobalSubscript + "(?:," + GlobalSubscript + ")*)?$",
            RegexOptions.CultureInvariant);

        private bool _isLocal;
        private string _path;
        private BitmapImage _imgSource;

        public VMImageMagnifier(bool isLocal, string path)
        {
            _isLocal = isLocal;
            _path = path;
            SetImageSource();
        }

        public BitmapImage ImageSource
        {
            get => _imgSource;
            set
            {
                if (value != null)
                {
                    _imgSource = value;
                    NotifyPropertyChanged();
                }
            }
        }

        private void SetImageSource()
        {
            BitmapImage imgSource = null;

            if (_isLocal)
            {
                // A missing or unreadable file is swallowed, which leaves the image null.
                try
                {
                    using (var stream = new FileStream(_path, FileMode.Open, FileAccess.Read))
                        imgSource = CreateBitmapImageAsImageSource(stream);
                }
                catch (Exception) { }
            }
            else
            {
                // The closing parenthesis is stripped because the query below appends ",X))" to
                // the open reference itself.
                _path = _path.TrimEnd(')');
                // The check happens before the path is spliced into the query text, so only a name
                // and literal subscripts can reach it; anything else throws and fails the
                // constructor.
                if (!OpenGlobalReference.IsMatch(_path))
                {
                    throw new ArgumentException("Invalid global reference.", "path");
                }
                // Loops X over the next-level subscripts under the reference and writes each
                // value; the concatenated output is expected to be Base64.
                var query = "N X S X=\"\" F  S X=$O(" + _path + ",X)) Q:X=\"\"  W $G(" + _path + ",X))";
                var du = ((BaseDbUsage )AApp.Current.Du);
                using (var stream = new MemoryStream(Convert.FromBase64String(du.QueryDb(query))))
                {
                    imgSource = CreateBitmapImageAsImageSource(stream);
                }
            }

            // The setter ignores null, so a failed local load raises no notification and
            // ImageSource stays null.
            ImageSource = imgSource;
        }

        private BitmapImage CreateBitmapImageAsImageSource(Stream st)
        {
            var imgSource = new BitmapImage();
            // Rewinds in case the stream has already been read.
            st.Position = 0;
            imgSource.BeginInit();
            // OnLoad reads the whole image during EndInit, so the caller can dispose the stream
            // afterwards.
            imgSource.CacheOption = BitmapCacheOption.OnLoad;
            imgSource.StreamSource = st;
            imgSource.EndInit();
            return imgSource;
        }

        private void NotifyPropertyChanged([CallerMemberName]String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
