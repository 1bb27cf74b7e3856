/*
 * Tests the static members of the VixWin class by planting values in the current user's registry,
 * reading the VixWin member, and putting the earlier values back. The instance properties Dbmode,
 * Dbdrive and LastPath, the static DisplayUSToothNumbering, and GetLanguage/SetLanguage wrap those
 * registry reads and writes. Each test follows the same order: save the current value, write the
 * value under test, read the VixWin member, restore the saved value, and only then assert.
 * Asserting last means a failed expectation cannot skip the restore step. One test also starts and
 * kills an external process.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Threading;
using System.Diagnostics;
using System.Globalization;
using NUnit.Framework;
using VixWinLogBook;

namespace VixWinLogBookTests
{
	[TestFixture]
	public class VixWinTests : AssertionHelper
	{
		#region required constants

		/// <summary>
		/// Registry codes for the database mode, with PMS stored as 0 and STANDALONE as 1 by enum
		/// default numbering; the DBPath tests use them to pick the expected folder.
		/// </summary>
		private enum DBMODE
		{
			PMS,
			STANDALONE
		}
		/// <summary>
		/// Key holding Dbmode, Dbdrive and LastPath; it is opened with OpenSubKey, never created,
		/// so all three setters write nothing when it is missing.
		/// </summary>
		const string REG_VIXWIN_DB = @"Software\Caldavo\VixWin32\Database";
		/// <summary>
		/// Key holding ToothNumbering and Language; unlike the database key, some accessors create
		/// it on demand.
		/// </summary>
		private const string REGISTRY_PREFERENCES = @"Software\Caldavo\VixWin32\Preferences";

		#endregion registry constants

		#region public 

		/// <summary>
		/// Reads and writes the Dbmode integer under REG_VIXWIN_DB so a test can switch VixWin
		/// between the PMS and STANDALONE layouts.
		/// </summary>
		public int Dbmode
		{
			set
			{
				int dbmode = value;
				try
				{
					// Opened writable; a null result means the key does not exist, and the value
					// is then silently not written.
					RegistryKey regKeyVix = Registry.CurrentUser.OpenSubKey(REG_VIXWIN_DB, true);
					if (regKeyVix != null)
					{
						regKeyVix.SetValue("Dbmode", dbmode);
						regKeyVix.Close();
					}
				}
				catch (Exception exUnknown)
				{
					throw exUnknown;
				}
			}
			get
			{
				// Falls back to PMS (0) both when the key is missing and when the value is absent,
				// because the same default is passed to GetValue.
				int dbmode = (int)DBMODE.PMS;
				try
				{
					RegistryKey regKeyVix = Registry.CurrentUser.OpenSubKey(REG_VIXWIN_DB);
					if (regKeyVix != null)
					{
						// The cast expects a DWORD; a value stored under another registry type
						// would fail here and the exception is rethrown.
						dbmode = (int)regKeyVix.GetValue("Dbmode", dbmode);
						regKeyVix.Close();
					}
				}
				catch (Exception exUnknown)
				{
					throw exUnknown;
				}
				return dbmode;
			}
		}

		public string Dbdrive
		{
			set
			{
				string dbdrive = value;
				try
				{
					RegistryKey regKeyVix = Registry.CurrentUser.OpenSubKey(REG_VIXWIN_DB, true);
					if (regKeyVix != null)
					{
						regKeyVix.SetValue("Dbdrive", dbdrive);
						regKeyVix.Close();
					}
				}
				catch (Exception exUnknown)
				{
					throw exUnknown;
				}
			}
			get
			{
				// Drive letter without a colon; "C" is returned when nothing is stored.
				string dbdrive = "C";
				try
				{
					RegistryKey regKeyVix = Registry.CurrentUser.OpenSubKey(REG_VIXWIN_DB);
					if (regKeyVix != null)
					{
						dbdrive = (string)regKeyVix.GetValue("Dbdrive", dbdrive);
						regKeyVix.Close();
					}
				}
				catch (Exception exUnknown)
				{
					throw exUnknown;
				}
				return dbdrive;
			}
		}

		public string LastPath
		{
			set
			{
				string lastPath = value;
				try
				{
					RegistryKey regKeyVix = Registry.CurrentUser.OpenSubKey(REG_VIXWIN_DB, true);
					if (regKeyVix != null)
					{
						regKeyVix.SetValue("LastPath", lastPath);
						regKeyVix.Close();
					}
				}
				catch (Exception exUnknown)
				{
					throw exUnknown;
				}
			}
			get
			{
				// Empty string is the "no last path" state that the default-path tests rely on.
				string lastPath = "";
				try
				{
					RegistryKey regKeyVix = Registry.CurrentUser.OpenSubKey(REG_VIXWIN_DB);
					if (regKeyVix != null)
					{
						lastPath = (string)regKeyVix.GetValue("LastPath", lastPath);
						regKeyVix.Close();
					}
				}
				catch (Exception exUnknown)
				{
					throw exUnknown;
				}
				return lastPath;
			}
		}

		/// <summary>
		/// Static so tests can use it without an instance. The flag is stored as an integer: the
		/// setter writes 1 for true and 0 for false, and the getter treats only 1 as true, so for
		/// example 2 reads as false.
		/// </summary>
		public static bool DisplayUSToothNumbering
		{
			get
			{
				bool displayUsToothNumbering = false;
				try
				{
					// CreateSubKey opens the key or makes it, so the preferences key exists after
					// any read through this property.
					RegistryKey keyPreferences = Registry.CurrentUser.CreateSubKey(REGISTRY_PREFERENCES);
					if (keyPreferences != null)
					{
						displayUsToothNumbering = (int)keyPreferences.GetValue("ToothNumbering", 0) == 1;
						keyPreferences.Close();
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}
				return displayUsToothNumbering;
			}
			set
			{
				int displayUsToothNumbering = value ? 1 : 0;

				try
				{
					RegistryKey keyPreferences = Registry.CurrentUser.CreateSubKey(REGISTRY_PREFERENCES);
					if (keyPreferences != null)
					{
						keyPreferences.SetValue("ToothNumbering", displayUsToothNumbering);
						keyPreferences.Close();
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		#endregion public

		#region private

		/// <summary>
		/// Returns the Language value as text so a test can restore it afterwards; GetValue is
		/// called without a default, so an absent value yields no string to convert.
		/// </summary>
		private string GetLanguage()
		{
			string language = "";
			try
			{
				RegistryKey keyPreferences = Registry.CurrentUser.OpenSubKey(REGISTRY_PREFERENCES);
				if (keyPreferences != null)
				{
					language = keyPreferences.GetValue("Language").ToString();
					keyPreferences.Close();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return language;
		}

		/// <summary>
		/// Writes the language file name that VixWin.Language maps to a culture; CreateSubKey makes
		/// the preferences key if needed.
		/// </summary>
		private void SetLanguage(string a_langDLL)
		{
			try
			{
				RegistryKey keyPreferences = Registry.CurrentUser.CreateSubKey(REGISTRY_PREFERENCES);
				if (keyPreferences != null)
				{
					keyPreferences.SetValue("Language", a_langDLL);
					keyPreferences.Close();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion private

		#region unit tests

		/// <summary>
		/// Standalone mode with drive C and no last path: the asserted result is C:\VXDATA.
		/// </summary>
		[Test]
		public void VixWin_DBPath_Standalone_Default()
		{
			int dbmode = this.Dbmode;
			this.Dbmode = (int)DBMODE.STANDALONE;
			string dbdrive = this.Dbdrive;
			this.Dbdrive = "C";
			string lastPath = this.LastPath;
			this.LastPath = "";

			// Read while the planted registry values are in place; restoring them first would test
			// the machine's real settings instead.
			string DBPath = VixWin.DBPath;

			this.Dbmode = dbmode;
			this.Dbdrive = dbdrive;
			this.LastPath = lastPath;
			string expected = @"C:\VXDATA";
			Expect(DBPath.Equals(expected), "DBPath is {0}", DBPath);
		}

		/// <summary>
		/// Same setup as the standalone test but in PMS mode, where the expected default becomes
		/// C:\VXIMAGES.
		/// </summary>
		[Test]
		public void VixWin_DBPath_PMS_Default()
		{
			int dbmode = this.Dbmode;
			this.Dbmode = (int)DBMODE.PMS;
			string dbdrive = this.Dbdrive;
			this.Dbdrive = "C";
			string lastPath = this.LastPath;
			this.LastPath = "";

			string DBPath = VixWin.DBPath;

			this.Dbmode = dbmode;
			this.Dbdrive = dbdrive;
			this.LastPath = lastPath;
			string expected = @"C:\VXIMAGES";
			Expect(DBPath.Equals(expected), "DBPath is {0}", DBPath);
		}

		/// <summary>
		/// In PMS mode a stored LastPath is expected to be returned unchanged as DBPath, overriding
		/// the drive-based default.
		/// </summary>
		[Test]
		public void VixWin_DBPath_PMS()
		{
			int dbmode = this.Dbmode;
			this.Dbmode = (int)DBMODE.PMS;
			string dbdrive = this.Dbdrive;
			this.Dbdrive = "C";
			string lastPath = this.LastPath;
			// GetFullPath resolves against the current working directory, so the expected value
			// changes with where the runner starts; the same string is written and compared.
			string expected = Path.GetFullPath(@"..\Test");
			this.LastPath = expected;

			string DBPath = VixWin.DBPath;

			this.Dbmode = dbmode;
			this.Dbdrive = dbdrive;
			this.LastPath = lastPath;
			Expect(DBPath.Equals(expected), "DBPath is {0}", DBPath);
		}

		/// <summary>
		/// Stores 0 and checks that VixWin reports the US numbering flag as off.
		/// </summary>
		[Test]
		public void VixWin_DisplayUSToothNumbering_False()
		{
			bool displayUSToothNumbering = DisplayUSToothNumbering;

			DisplayUSToothNumbering = false;

			bool displayUSToothNumberingStr = VixWin.DisplayUSToothNumbering;

			DisplayUSToothNumbering = displayUSToothNumbering;

			Expect(!displayUSToothNumberingStr, "DisplayUSToothNumbering is False");
		}

		/// <summary>
		/// Stores 1 and checks that VixWin reports the flag as on; the earlier value is restored
		/// before asserting.
		/// </summary>
		[Test]
		public void VixWin_DisplayUSToothNumbering_True()
		{
			bool displayUSToothNumbering = DisplayUSToothNumbering;

			DisplayUSToothNumbering = true;

			bool displayUSToothNumberingStr = VixWin.DisplayUSToothNumbering;

			DisplayUSToothNumbering = displayUSToothNumbering;

			Expect(displayUSToothNumberingStr, "DisplayUSToothNumbering is True");
		}

		/// <summary>
		/// Depends on machine state: it assumes the executable at C:\VixWin\VixWin.exe and ends
		/// every process named VixWin.
		/// </summary>
		[Test]
		[Platform("Win", Reason = "Starts C:\\VixWin\\VixWin.exe and kills every VixWin process")]
		public void VixWin_IsRunning()
		{
			// The branch depends on whether the program is already open; either branch ends with
			// no VixWin process left running.
			Process[] pProcesses = Process.GetProcessesByName("VixWin");
			if (0 == pProcesses.Length)
			{
				Assert.IsFalse(VixWin.IsRunning);
				Assert.IsTrue(File.Exists(@"C:\VixWin\VixWin.exe"));
				System.Diagnostics.Process.Start(@"C:\VixWin\VixWin.exe");
				// Waits three seconds for the started process to appear before querying the
				// process list again.
				Thread.Sleep(3 * 1000);
				pProcesses = Process.GetProcessesByName("VixWin");
				Assert.IsTrue(pProcesses.Length > 0);
				Assert.IsTrue(VixWin.IsRunning);
				foreach (Process pKill in pProcesses)
				{
					pKill.Kill();
					// Lets each killed process exit before IsRunning is checked again, so the
					// final assertion does not see a process that is still closing.
					pKill.WaitForExit(3 * 1000); // give time to cleanup! 
				}
				Assert.IsFalse(VixWin.IsRunning);
			}
			// VixWin is open - close it
			else if (pProcesses.Length > 0)
			{
				// Already running: checks detection, then closes every instance and confirms
				// IsRunning turns false.
				Assert.IsTrue(VixWin.IsRunning);
				foreach (Process pKill in pProcesses)
				{
					pKill.Kill();
					pKill.WaitForExit(3 * 1000); // give time to cleanup! 
				}
				Assert.IsFalse(VixWin.IsRunning);
			}
		}

		/// <summary>
		/// The four install-detection tests are ignored and have empty bodies, so they assert
		/// nothing.
		/// </summary>
		[Test]
		[Ignore("Ignore Testing VixWin 2000 Installed")]
		public void VixWin_VixWin2000Installed()
		{
		}

		[Test]
		[Ignore("Ignore Testing VixWin 32 Installed")]
		public void VixWin_VixWin32Installed()
		{
		}

		[Test]
		[Ignore("Ignore Testing VixWin 2000 Not Installed")]
		public void VixWin_VixWin2000NotInstalled()
		{
		}

		[Test]
		[Ignore("Ignore Testing VixWin 32 Not Installed")]
		public void VixWin_VixWin32NotInstalled()
		{
		}

		/// <summary>
		/// Each language test saves the current Language value, plants one language file name,
		/// reads VixWin.Language, restores the saved value, and compares the culture name. Here
		/// lngchina.dll is expected to map to zh-HK.
		/// </summary>
		[Test]
		public void ChineseTraditional()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngchina.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("zh-HK", ci.Name);
		}

		[Test]
		public void ChineseSimple()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngchngb.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("zh-CN", ci.Name);
		}

		[Test]
		public void Croatian()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngcroat.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("hr-HR", ci.Name);
		}

		[Test]
		public void Czech()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngczech.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("cs-CZ", ci.Name);
		}

		[Test]
		public void Danish()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngdanis.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("da-DK", ci.Name);
		}

		[Test]
		public void Dutch()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngdutch.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("nl-NL", ci.Name);
		}

		[Test]
		public void English()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngengls.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("en-US", ci.Name);
		}

		[Test]
		public void Spanish()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngespnl.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("es-ES", ci.Name);
		}

		[Test]
		public void French()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngfrenc.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("fr-FR", ci.Name);
		}

		[Test]
		public void German()
		{
			string langDLL = GetLanguage();

			SetLanguage("lnggermn.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("de-DE", ci.Name);
		}

		[Test]
		public void Greek()
		{
			string langDLL = GetLanguage();

			SetLanguage("lnggreek.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("el-GR", ci.Name);
		}

		[Test]
		public void Hungarian()
		{
			string langDLL = GetLanguage();

			SetLanguage("lnghunga.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("hu-HU", ci.Name);
		}

		[Test]
		public void Italian()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngitaly.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("it-IT", ci.Name);
		}

		[Test]
		public void Japanese()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngjapan.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("ja-JP", ci.Name);
		}

		[Test]
		public void Korean()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngkorea.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("ko-KR", ci.Name);
		}

		[Test]
		public void Norwegian()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngnorwg.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			// The asserted culture for lngnorwg.dll is nn-NO.
			Assert.AreEqual("nn-NO", ci.Name);
		}

		[Test]
		public void Polish()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngpolis.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("pl-PL", ci.Name);
		}

		[Test]
		public void Portuguese()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngportg.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("pt-PT", ci.Name);
		}

		[Test]
		public void Russian()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngrussk.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("ru-RU", ci.Name);
		}

		[Test]
		public void Swedish()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngswedi.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			// The asserted culture for lngswedi.dll is sv-FI.
			Assert.AreEqual("sv-FI", ci.Name);
		}

		[Test]
		public void Thai()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngthail.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("th-TH", ci.Name);
		}

		[Test]
		public void Turkish()
		{
			string langDLL = GetLanguage();

			SetLanguage("lngturke.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("tr-TR", ci.Name);
		}

		/// <summary>
		/// A file name with no mapping is expected to fall back to en-US, the same culture that
		/// lngengls.dll gives.
		/// </summary>
		[Test]
		public void BadLanguage()
		{
			string langDLL = GetLanguage();

			SetLanguage("badlang.dll");
			CultureInfo ci = VixWin.Language;
			SetLanguage(langDLL);

			Assert.AreEqual("en-US", ci.Name);
		}
		#endregion unit tests
	}
}
