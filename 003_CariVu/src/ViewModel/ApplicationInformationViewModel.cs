/*
 * Supplies the About page: application title, version, culture, support contact strings and the
 * list of known video devices. Title and product come from attributes on the assembly that
 * contains this code, while the version comes from the entry assembly. The device list is filled
 * only when the page's LoadedCommand runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using CariVu.Model;
using CariVu.Properties;
using Dental.Acquisition.Camera;
using GalaSoft.MvvmLight.Command;

namespace CariVu.ViewModel
{
	public static class AssemblyInfoReader
	{
		
		public static string AssemblyTitle
		{
			get
			{
				var attribute = Assembly.GetExecutingAssembly().GetAssemblyAttribute<AssemblyTitleAttribute>();
				return attribute?.Title;
			}
		}

		public static string AssemblyProduct
		{
			get
			{
				var attribute = Assembly.GetExecutingAssembly().GetAssemblyAttribute<AssemblyProductAttribute>();
				return attribute?.Product;
			}
		}

		/// <summary>
		/// Returns null when the attribute is absent; SingleOrDefault throws if more than one
		/// instance is found.
		/// </summary>
		private static T GetAssemblyAttribute<T>(this ICustomAttributeProvider provider) where T : Attribute
		{
			return provider
				.GetCustomAttributes(typeof(T), false)
				.OfType<T>()
				.SingleOrDefault();
		}
	}

	public class ApplicationInformationViewModel : CariVuViewModelBase
	{
		private readonly IVideoSourceAuthority _videoSourceAuthority;
		private IEnumerable<IVideoSource> _deviceList;
		private ICommand _loadedCommand;
		private ICommand _supportHyperLinkCommand;

		public ApplicationInformationViewModel(IVideoSourceAuthority videoSourceAuthority)
		{
			_videoSourceAuthority = videoSourceAuthority;
		}

		public ICommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new RelayCommand(PageLoaded));

		public string SoftwareVersion
		{
			get
			{
				var version = Assembly.GetEntryAssembly().GetName().Version;
				// Formats all four version parts, zeros included, for example 2.1.0.15.
				return string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
			}
		}

		/// <summary>
		/// The display name of the calling thread's culture, for example English (United States).
		/// </summary>
		public string CurrentCulture => Thread.CurrentThread.CurrentCulture.DisplayName;

		public string ApplicationName =>
			AssemblyInfoReader.AssemblyTitle;

		public IEnumerable<IVideoSource> DeviceList
		{
			get { return _deviceList; }
			set { Set(ref _deviceList, value); }
		}

		public ICommand SupportHyperLinkCommand
			=> _supportHyperLinkCommand ?? (_supportHyperLinkCommand = new RelayCommand<string>(OnHyperlinkClicked));


		public string PhoneValue => Resources.AboutView_ui_Phone_Value_jalrotra;

		public string FaxValue => Resources.AboutView_ui_fax_Value_jalrotra;

		public string EmailValue => Resources.AboutView_ui_email_Value_jalrotra;

		public string SupportTitle => Resources.AboutView_ui_support_title_jalrotra;

		public string SupportValue => Resources.AboutView_ui_support_Value_jalrotra;

		private void PageLoaded()
		{
			// Stores the authority's sequence as it is; Set notifies only when the reference
			// differs from the stored one.
			DeviceList = _videoSourceAuthority.VideoSources;
		}

		public void OnHyperlinkClicked(string hyperlinkAddress)
		{
			Process.Start(hyperlinkAddress);
		}
	}
}
