/*
 * Reads VixWin settings for the rest of the program through static read-only properties that share
 * no state. Most of them read values under HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE. They turn
 * those values into a database folder, a tooth-numbering flag, a culture or an installed-version
 * check. One property checks the process list and one returns a fixed folder. Any exception raised
 * inside a getter is caught and thrown again to the caller.
 */
namespace VixWinLogBook
{
	using System;
	using Microsoft.Win32;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;

	//Global Class
	public class VixWin
	{
		//VixWin Local FileIn directory
		private const string VIXWIN_FILEIN_DIR     = "C:\\VixTemp\\FileIn";

		// VixWin registry entries.          
		private const string REG_VIXWIN_DB                    = "Software\\Caldavo\\VixWin32\\Database";
		private const string REGISTRY_PREFERENCES    = "Software\\Caldavo\\VixWin32\\Preferences";
		private const string VIXWIN2000_INSTALL_PATH = "Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\VixWin2000";
		private const string VIXWIN32_INSTALL_PATH   = "Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\VixWin32.exe";
        
		//Check to see if VixWin exe is running
		public static bool IsRunning
		{
			get
			{
				bool IsRunning = false;
				try
				{
					// Matches processes named vixwin; any count above zero means it is running.
					if(Process.GetProcessesByName("vixwin").Length > 0)
						IsRunning = true;
				}
				catch(InvalidOperationException ex)
				{
					throw ex;
				}

				return IsRunning ;
			}
		}

		//Get the DB Path from the registry
		public static string DBPath
		{
			get
			{
				string DBPath = null;
				try
				{
					RegistryKey regkey = Registry.CurrentUser.OpenSubKey(REG_VIXWIN_DB);
					if(regkey != null)
					{
						// Order of choice: a non-empty LastPath wins. Otherwise Dbmode 0 builds
						// the path from DefaultImageDrive, so "D" gives D:\VXIMAGES, and any other
						// Dbmode uses Dbdrive, so "E" gives E:\VXDATA. A missing Dbmode counts as
						// 0.
						string LastPath = regkey.GetValue("LastPath", "").ToString();
						if (LastPath != "")
							DBPath = LastPath;
						else
							if((int)regkey.GetValue("Dbmode", 0) == 0)
						{
							object drive = regkey.GetValue("DefaultImageDrive", null);
							// A missing drive value leaves DBPath null, and so does a missing
							// Database key.
							DBPath = (drive != null) ? drive.ToString() : null;
							if( DBPath != null)
								DBPath += ":\\VXIMAGES";
						}
						else
						{
							object drive = regkey.GetValue("Dbdrive", null);
							DBPath = (drive != null) ? drive.ToString() : null;
							if(DBPath != null)
								DBPath += ":\\VXDATA";
						}
						regkey.Close();
					}
				}
				catch(Exception ex)
				{
					throw ex;
				}

				return DBPath;
			}
		}

		//Get the VixWinRegistry Preference setting for toothnumbering
		public static bool DisplayUSToothNumbering
		{
			get
			{
				bool bDisplayUSToothNumbering = false;
				try
				{
					RegistryKey regkey = Registry.CurrentUser.OpenSubKey(REGISTRY_PREFERENCES);
					if(regkey != null)
					{
						// The cast expects a DWORD value. Only exactly 1 yields true; a missing
						// key or value yields false.
						int value = (int)regkey.GetValue("ToothNumbering", 0);
						regkey.Close();
						bDisplayUSToothNumbering = (value == 1);
					}
				}
				catch(Exception ex)
				{
					throw ex;
				}

				return bDisplayUSToothNumbering;
			}
		}

		//Get the VixWin Language setting
		public static CultureInfo Language
		{
			get
			{
				string language = "";
				CultureInfo culture = null;

				try
				{
					RegistryKey regkey = Registry.CurrentUser.OpenSubKey(REGISTRY_PREFERENCES);
					if(regkey != null)
					{
						// Lowercasing lets the DLL name match regardless of case, and a missing
						// value defaults to the English DLL, giving en-US.
						language = regkey.GetValue("Language", "lngengls.dll").ToString().ToLower();
						regkey.Close();

						switch(language)
						{
							case "lngchngb.dll":  //China
								culture = new CultureInfo("zh-CN");
								break;
							case "lngchina.dll":  //Hong Kong
								culture = new CultureInfo("zh-HK");
								break;
							case "lngcroat.dll":	//Croatia
								culture = new CultureInfo("hr-HR");
								break;
							case "lngczech.dll":  //Czech
								culture = new CultureInfo("cs-CZ");
								break;
							case "lngdanis.dll":  //Denmark
								culture = new CultureInfo("da-DK");
								break;
							case "lngdutch.dll":  //Netherlands
								culture = new CultureInfo("nl-NL");
								break;
							case "lngengls.dll":  //USA
								culture = new CultureInfo("en-US");
								break;
							case "lngfrenc.dll":  //France
								culture = new CultureInfo("fr-FR");
								break;
							case "lnggermn.dll":  //Germany
								culture = new CultureInfo("de-DE");
								break;
							case "lnggreek.dll":  //Greece
								culture = new CultureInfo("el-GR");
								break;
							case "lnghunga.dll":  //Hungary
								culture = new CultureInfo("hu-HU");
								break;
							case "lngitaly.dll":  //Italy
								culture = new CultureInfo("it-IT");
								break;
							case "lngjapan.dll":  //Japan
								culture = new CultureInfo("ja-JP");
								break;
							case "lngkorea.dll":  //Korea
								culture = new CultureInfo("ko-KR");
								break;
							case "lngnorwg.dll":  //Norway
								culture = new CultureInfo("nn-NO");
								break;
							case "lngpolis.dll":  //Poland
								culture = new CultureInfo("pl-PL");
								break;
							case "lngportg.dll":  //Portugal
								culture = new CultureInfo("pt-PT");
								break;
							case "lngrussk.dll":	//Russia
								culture = new CultureInfo("ru-RU");
								break;
							case "lngespnl.dll":	//Spain
								culture = new CultureInfo("es-ES");
								break;
							case "lngswedi.dll":  //Sweden
								culture = new CultureInfo("sv-FI");
								break;
							case "lngthail.dll":  //Thailand
								culture = new CultureInfo("th-TH");
								break;
							case "lngturke.dll":  //Turkey
								culture = new CultureInfo("tr-TR");
								break;
							// Any DLL name not listed falls back to en-US.
							default:
								culture = new CultureInfo("en-US");
								break;
						}
					}
				}
				catch(Exception ex)
				{
					throw ex;
				}

				// Null only when the Preferences key does not exist.
				return culture;
			}
		}

		//Get the path for FileIn
		public static string FileInPath
		{
			get
			{
				// Fixed path, not read from the registry.
				return VIXWIN_FILEIN_DIR;
			}
		}

		//Checks to see if VixWin Platinum is installed.
		public static bool IsVixWinPlatinumInstalled
		{
			get
			{
				bool bInstalled	= false;
				string vixwinAppPath = "";

				try
				{
					// The VixWin2000 App Paths entry is checked first, then VixWin32.exe. The
					// key's default value holds the executable path.
					RegistryKey regkey = Registry.LocalMachine.OpenSubKey(VIXWIN2000_INSTALL_PATH);
					if(regkey == null)
					{
						regkey = Registry.LocalMachine.OpenSubKey(VIXWIN32_INSTALL_PATH);
						if(regkey != null)
						{
							vixwinAppPath = regkey.GetValue("").ToString();
						}
					}
					else
					{
						vixwinAppPath = regkey.GetValue("").ToString();
					}

					// If neither key is present, the path stays empty and the result is false.
					if(vixwinAppPath != "" && File.Exists(vixwinAppPath))
					{
						// The file's major version decides: 2.x or later gives true, 1.x gives
						// false.
						if(FileVersionInfo.GetVersionInfo(vixwinAppPath).FileMajorPart >= 2)
							bInstalled = true;
					}

					// regkey holds whichever key was opened, so only that one is closed.
					if(regkey != null)
						regkey.Close();
				}
				catch(Exception ex)
				{
					throw ex;
				}

				return bInstalled;
			}
		}
	}
}
