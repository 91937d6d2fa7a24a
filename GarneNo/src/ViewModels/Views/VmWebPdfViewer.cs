using System;
using System.Collections.Generic;
using System.Linq;

namespace GarneNo.ViewModels.Views
{
	/// <summary>
	/// Viewer settings come from MText as "x/width/height". CanShow is true only while there is no
	/// error message.
	/// </summary>
	internal class VmWebPdfViewer
	{
		#region Variables

		private string MText;
		private string _currentDefaultPDFReader;
		private string[] context;
		private List<string> _SupportedReader;
		private readonly Dictionary<int, string> _ErrorMessagesDictionary;
		private string _errorMsg = "";

		#endregion

		#region Properties

		/// <summary>
		/// Source to the PDF
		/// </summary>
		public string Source { get; private set; }

		/// <summary>
		/// Property change handler
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Set height of WebBrowser
		/// </summary>
		public double BrowserHeight { get; set; }

		/// <summary>
		/// Set width of WebBrowser
		/// </summary>
		public double BrowserWidth { get; set; }

		/// <summary>
		/// Holder the Error Message
		/// </summary>
		public string ErrorMessage { get; private set; } = "";

		/// <summary>
		/// Starts false. The constructor can only turn it on, and SetPdfSource can turn it on or
		/// off.
		/// </summary>
		public bool CanShow { get; private set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public VmWebPdfViewer(string MText)
		{
			this.MText = MText;
			_errorMsg = "";

			_SupportedReader = SetupSupportedViewers();
			_ErrorMessagesDictionary = SetupErrorMessages();

			// The reader must be read before ErrorMSG runs, because ErrorMSG checks it against the
			// supported list.
			getDefaultPDFReader();

			// For example, "x/800/600" gives width 800 and height 600. The first segment is
			// ignored, and missing segments leave the size at 0.
			context = (MText ?? "").Split('/');
			SetWidth(context.Length > 1 ? context[1] : "");
			SetHeight(context.Length > 2 ? context[2] : "");


			ErrorMSG();
			if (_errorMsg == "")
			{
				CanShow = true;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Set the source to the pdf
		/// </summary>
		/// <param name="source"></param>
		public void SetPdfSource(string source)
		{
			_errorMsg = "";
			// Key 2 is NoSourceFound because the enum starts at 0.
			if (String.IsNullOrEmpty(source))
				_errorMsg = _ErrorMessagesDictionary[2];

			// On error the previous Source stays in place.
			if (_errorMsg.Length == 0)
				Source = source;

			ErrorMessage = _errorMsg;
			if (_errorMsg == "")
			{
				CanShow = true;
			}
			if (_errorMsg.Length > 0)
			{
				CanShow = false;
			}
		}

		/// <summary>
		/// validate Width
		/// </summary>
		private void SetWidth(string widthValue = "")
		{
			var doubleValue = 0.0;
			if (!string.IsNullOrEmpty(widthValue))
			{
				Double.TryParse(widthValue, out doubleValue);
			}

			// A zero, negative or unparsable value keeps the current size.
			if (doubleValue > 0)
			{
				BrowserWidth = doubleValue;
			}
		}

		/// <summary>
		/// validate Height
		/// </summary>
		private void SetHeight(string heightValue = "")
		{
			var doubleValue = 0.0;
			if (!string.IsNullOrEmpty(heightValue))
			{
				Double.TryParse(heightValue, out doubleValue);
			}

			if (doubleValue > 0)
			{
				BrowserHeight = doubleValue;
			}
		}

		/// <summary>
		/// Get the default PDF Reader
		/// </summary>
		private void getDefaultPDFReader()
		{
			var UserChoice = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.pdf\UserChoice");
			_currentDefaultPDFReader = (string)UserChoice?.GetValue("ProgId");
			// A missing key or value becomes an empty string, which is not in the supported list.
			if (_currentDefaultPDFReader == null)
				_currentDefaultPDFReader = "";
		}

		/// <summary>
		/// Setup the a List with all supported Viewers
		/// </summary>
		/// <returns></returns>
		private List<string> SetupSupportedViewers()
		{
			return new List<string>
			{
				"AcroExch.Document.DC",
				"FoxitReader.Document"
			};
		}

		/// <summary>
		/// Setup the a List with all error Messages
		/// </summary>
		/// <returns></returns>
		private Dictionary<int, string> SetupErrorMessages()
		{
			return new Dictionary<int, string>
			{
				{(int)ErrorMessages.NoDataFound, "Keine Daten Übergeben!"},
				{(int)ErrorMessages.NotSupported, "Ihr PDF-Reader wird von Nordaza nicht unterstützt!"},
				{(int)ErrorMessages.NoSourceFound, "Es wurde keine PDF gefunden! " }
			};
		}

		/// <summary>
		/// Check the sttings
		/// </summary>
		private void ErrorMSG()
		{
			_errorMsg = "";
			if (String.IsNullOrEmpty(MText))
				_errorMsg = _ErrorMessagesDictionary[(int)ErrorMessages.NoDataFound];
			// This check runs last, so its message replaces the no-data message when both apply.
			if (!_SupportedReader.Contains(_currentDefaultPDFReader))
				_errorMsg = _ErrorMessagesDictionary[(int)ErrorMessages.NotSupported];

			ErrorMessage = _errorMsg;
		}

		#endregion

		#region Enums

		/// <summary>
		/// Holds the Setup Error Messages
		/// </summary>
		private enum ErrorMessages
		{
			/// <summary>
			/// These values 0, 1 and 2 are the dictionary keys, and SetPdfSource looks up 2
			/// directly, so the order must not change.
			/// </summary>
			NoDataFound,
			NotSupported,
			NoSourceFound
		}

		#endregion

	}
}
