/*
 * Runs NUnit checks of the shared BusinessLogic instance against a folder of sample patient
 * images. One-time setup saves two per-user registry values, sets the database mode to 0 and
 * points the last-used path at a Test folder resolved from the working directory, then builds and
 * loads a DataHandler; one-time teardown writes the saved values back. Most tests narrow the image
 * view through QueryData, read a DataView from Bl, sort it by Filename or ID and probe it with
 * Find. Two tests hook Bl's events to stall a load and check that a second load or a filter waits.
 * The expected counts interlock around 18 patients, 123 images and five image types.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Threading;
using Microsoft.Win32;
using NUnit.Framework;
using VixWinLogBook;

namespace VixWinLogBookTests
{
	/// <summary>
	/// Summary description for BusinessLogicTests.
	/// </summary>
	[TestFixture]
	public class BusinessLogicTests : AssertionHelper 
	{
		/// <summary>
		/// Registry path under HKEY_CURRENT_USER that holds both the Dbmode and the LastPath
		/// values. Getters open it read-only and setters open it writable, but neither creates it,
		/// so on a machine where the key is absent every read falls back to its default and every
		/// write is dropped without an error.
		/// </summary>
		private const string REG_VIXWIN_DB = @"Software\Caldavo\VixWin32\Database";

		/// <summary>
		/// Database mode read from the registry in one-time setup before it is overwritten, and
		/// written back in one-time teardown. If the key exists but the value does not, this holds
		/// the getter's fallback 0, and teardown then writes a 0 where there was no value before.
		/// </summary>
		private int savedbmode;
		/// <summary>
		/// In-memory base folder for every expected file name. Setup gives it the same full path as
		/// LastPath; it is never stored in the registry, so teardown has nothing to restore for it.
		/// </summary>
		private string imagepath;
		/// <summary>
		/// LastPath as found in the registry before setup replaced it; teardown writes it back.
		/// When the key exists but the value is missing, the getter returns an empty string, so
		/// teardown then stores an empty LastPath value.
		/// </summary>
		private string savelastpath;
		/// <summary>
		/// Built and loaded once in setup; QueryData routes every image filter through this
		/// instance. Protected, so a derived fixture reaches the same loaded handler.
		/// </summary>
		protected DataHandler dataHandler;

		/// <summary>
		/// Integer codes stored in the Dbmode registry value; setup casts PMS to int because the
		/// Dbmode property takes a plain int.
		/// </summary>
		private enum DBMODE : int
		{
			/// <summary>
			/// Zero, which is also the getter's fallback when the value is missing, so a missing
			/// value and this mode read back the same.
			/// </summary>
			PMS = 0,
			STANDALONE = 1,
		}

		#region Constructor

		/// <summary>
		/// Left empty: NUnit builds the fixture through a public parameterless constructor, and all
		/// preparation happens in the one-time setup instead.
		/// </summary>
		public BusinessLogicTests()
		{
		}

		#endregion 

		#region Initializations

		/// <summary>
		/// Runs once before any test of the fixture. The order matters: each registry value is
		/// saved first, then overwritten, and only after both are set is the DataHandler built and
		/// loaded. A load that reads these settings therefore sees the test values, and the
		/// previous ones are already kept for teardown.
		/// </summary>
		[OneTimeSetUp]
		public void Initialize()
		{
			// 2004-10-07, VxW64: Save database mode (VixWin|PMS)
			savedbmode = this.Dbmode;
			// SetValue with an int stores a DWORD, the kind the Dbmode getter's cast reads back.
			this.Dbmode = (int) DBMODE.PMS;
			
			// 2004-10-13, VxW64: Save lastpath
			savelastpath = this.LastPath;
			// GetFullPath resolves the two parent steps against the process's current directory,
			// not the assembly's location, so the sample folder is found only when the runner
			// starts two levels below the folder that holds Test. Example: a working directory
			// ending in \bin\Debug resolves to the Test folder beside bin.
			string lastpath = Path.GetFullPath(@"..\..\Test");
			// Stored in the registry as LastPath. The same string goes into ImagePath on the next
			// line, so both always name one folder.
			this.LastPath = lastpath;
			// Every Find in the tests looks up Path.Combine(ImagePath, name), so the Filename
			// column must hold full paths spelled under exactly this folder for the lookups to
			// hit; a relative or differently built path would make every probe return -1.
			this.ImagePath = lastpath;

			// QueryData later filters through this instance, so it has to exist and be loaded
			// before any test applies a filter.
			this.dataHandler = new DataHandler();
			this.dataHandler.LoadData();
		}

		/// <summary>
		/// Runs once after the fixture's tests and writes back the two registry values saved in
		/// setup. ImagePath needs no restore because it lives only in memory, and the DataHandler
		/// is left as it is.
		/// </summary>
		[OneTimeTearDown]
		public void Dispose()
		{
			// 2004-10-07, VxW64: Restore database mode (VixWin|PMS)
			this.Dbmode = savedbmode;

			// 2004-10-13, VxW64: Restore lastpath
			this.LastPath = savelastpath;
		}

		/// <summary>
		/// Shortcut to the one shared BusinessLogic instance. Every test reads through it, so
		/// anything attached to it is shared by all tests; this is why the two load tests detach
		/// their event handlers in finally blocks.
		/// </summary>
		public BusinessLogic Bl
		{
			get {return BusinessLogic.Instance;}
		}

		/// <summary>
		/// Reads and writes the Dbmode DWORD under REG_VIXWIN_DB in the current user's hive,
		/// opening and closing the key on each access rather than holding it open.
		/// </summary>
		public int Dbmode
		{
			get
			{
				// Fallback returned when the key or the value is missing; GetValue also receives
				// it as its default, so both cases give 0.
				int value = 0;
				try
				{
					// Opened read-only; OpenSubKey returns null rather than throwing when the key
					// does not exist, which the null check below handles.
					RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_VIXWIN_DB);
					if (key != null)
					{
						// The unboxing cast needs the stored value to be a DWORD. A value stored
						// under this name as a string or another kind makes the cast throw
						// InvalidCastException, which the catch passes on to the caller.
						value = (int) key.GetValue("Dbmode", value);
						key.Close();
					}
				}
				catch (Exception ex)
				{
					// Any failure, such as a registry read the user may not perform or a mistyped
					// value, reaches the caller; the property never swallows errors or substitutes
					// the fallback after an exception.
					throw ex;
				}
				// Either the stored mode or 0 when the key or value is missing; callers cannot
				// tell those two cases apart.
				return value;
			}
			set
			{
				// Copied from the property's implicit value parameter before the key is opened.
				int dbmode = value;
				try
				{
					// Opened writable. When the key is missing the write is skipped with no error,
					// so on such a machine setup's mode change has no effect and teardown restores
					// nothing.
					RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_VIXWIN_DB, true);
					if (key != null)
					{
						// An int argument is stored as a DWORD, matching the getter's cast;
						// writing the same name again replaces the value.
						key.SetValue("Dbmode", dbmode);
						key.Close();
					}
				}
				catch (Exception ex)
				{
					// Errors such as a denied write reach the caller; when this throws from setup,
					// the DataHandler is never built.
					throw ex;
				}
			}
		}

		/// <summary>
		/// Plain in-memory property; unlike Dbmode and LastPath it touches no registry and keeps
		/// whatever setup assigned.
		/// </summary>
		public string ImagePath
		{
			get {return imagepath;}
			set {imagepath = value;}
		}

		/// <summary>
		/// Same open, read and close pattern as Dbmode, but for the LastPath string value under the
		/// same key.
		/// </summary>
		public string LastPath
		{
			get
			{
				// Fallback returned when the key or the value is missing; GetValue also receives
				// it as its default.
				string value = "";
				try
				{
					RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_VIXWIN_DB);
					if (key != null)
					{
						// The cast needs a string. A missing value yields the empty default, while
						// a value of another kind stored under this name, such as a number, makes
						// the cast throw InvalidCastException.
						value = (string) key.GetValue("LastPath", value);
						key.Close();
					}
				}
				catch (Exception ex)
				{
					// Any failure reaches the caller unchanged in kind; the getter never falls
					// back to the empty string after an exception.
					throw ex;
				}
				return value;
			}
			set
			{
				// Copied from the implicit value parameter; a null here would reach SetValue,
				// which does not accept null.
				string lastpath = value;
				try
				{
					// Opened writable and not created when missing, so on a machine without the
					// key the new path is never stored.
					RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_VIXWIN_DB, true);
					if (key != null)
					{
						// A string argument is stored as a registry string value, the kind the
						// getter's cast reads back.
						key.SetValue("LastPath", lastpath);
						key.Close();
					}
				}
				catch (Exception ex)
				{
					// Errors reach the caller; when this throws from setup, ImagePath and the
					// DataHandler are not set up.
					throw ex;
				}
			}
		}

		#region OVERRIDES

		/// <summary>
		/// Sets an image filter.
		/// </summary>
		/// <param name="filter"></param>
		public void QueryData(string filter)
		{
			// Hands the expression straight to the DataHandler loaded in setup. The tests then
			// read Bl.Images and expect it narrowed, so they depend on a filter applied here
			// showing up in the shared instance's image view; a single space is the expression
			// they use when every image should come back.
			dataHandler.QueryData(filter);
		}

		#endregion

		#endregion

		#region Tests

		#region FindPatients

		/// <summary>
		/// Two empty strings match every patient: all 18 sample IDs must be in the result and an ID
		/// that is not a sample patient must not be.
		/// </summary>
		[Test]
		public void FindPatients_All()
		{
			string firstName = "";
			string lastName = "";

			ArrayList patIds = Bl.FindPatients(firstName, lastName);

			// Each Contains probe checks one expected ID; together with the count at the end they
			// pin the whole result, so any extra or missing patient fails the test.
			Assert.IsTrue(patIds.Contains("0IENKQ"));
			Assert.IsTrue(patIds.Contains("0IF5ML"));
			Assert.IsTrue(patIds.Contains("0IFPBB"));
			Assert.IsTrue(patIds.Contains("0IG4G4"));
			Assert.IsTrue(patIds.Contains("0IG6K4"));
			Assert.IsTrue(patIds.Contains("0IHTL6"));
			Assert.IsTrue(patIds.Contains("0IKEVG"));
			Assert.IsTrue(patIds.Contains("0IKMSJ"));
			Assert.IsTrue(patIds.Contains("0IKRGC"));
			Assert.IsTrue(patIds.Contains("0IMONK"));
			Assert.IsTrue(patIds.Contains("0IN8VH"));
			Assert.IsTrue(patIds.Contains("0INRQQ"));
			Assert.IsTrue(patIds.Contains("0IO7AE"));
			Assert.IsTrue(patIds.Contains("0IVGUR"));
			Assert.IsTrue(patIds.Contains("0J0060"));
			Assert.IsTrue(patIds.Contains("0J5AFK"));
			Assert.IsTrue(patIds.Contains("0JAAH3"));
			Assert.IsTrue(patIds.Contains("7JHGKT"));
			// 7VWZYZ is not one of the sample patients; Patients expects it absent from the
			// patient view as well, and ImageFilter_SinglePatient expects no file with that
			// prefix.
			Assert.IsFalse(patIds.Contains("7VWZYZ"));

			// 18 distinct IDs found and a count of 18 mean the list holds each patient exactly
			// once, the same total as Init and Patients report.
			Assert.AreEqual(18, patIds.Count);
		}

		/// <summary>
		/// Both arguments set: exactly one patient, 0INRQQ, must match. That patient owns the 22
		/// images checked in ImageFilter_SinglePatient.
		/// </summary>
		[Test]
		public void FindPatient()
		{
			string firstName = "White";
			string lastName = "Cameron";
			
			// Argument order is part of what is checked: the string held in firstName goes first,
			// the one in lastName second.
			ArrayList patIds = Bl.FindPatients(firstName, lastName);

			Assert.IsTrue(patIds.Contains("0INRQQ"));
			Assert.AreEqual(1, patIds.Count);
		}

		/// <summary>
		/// Only the first argument set, the second empty: two patients match, 0IG4G4 and 0IKMSJ.
		/// ImageFilter_LastName filters on these same two IDs and expects their 9 + 12 = 21 images.
		/// </summary>
		[Test]
		public void FindPatients_SameLastName()
		{
			string firstName = "Armstrong";
			string lastName = "";
			
			ArrayList patIds = Bl.FindPatients(firstName, lastName);

			Assert.IsTrue(patIds.Contains("0IG4G4"));
			Assert.IsTrue(patIds.Contains("0IKMSJ"));
			Assert.AreEqual(2, patIds.Count);
		}

		/// <summary>
		/// A two-letter partial value in the first argument still finds two patients, so the search
		/// accepts part of a name and not only whole ones.
		/// </summary>
		[Test]
		public void FindPatients_PartialLastName()
		{
			string firstName = "Ba";
			string lastName = "";

			ArrayList patIds = Bl.FindPatients(firstName, lastName);

			Assert.IsTrue(patIds.Contains("0IO7AE"));
			Assert.IsTrue(patIds.Contains("0J5AFK"));
			Assert.AreEqual(2, patIds.Count);
		}

		/// <summary>
		/// Only the second argument set: exactly one patient, 0IMONK, matches.
		/// </summary>
		[Test]
		public void FindPatients_SameFirstName()
		{
			string firstName = "";
			string lastName = "Neil";

			ArrayList patIds = Bl.FindPatients(firstName, lastName);

			Assert.IsTrue(patIds.Contains("0IMONK"));
			Assert.AreEqual(1, patIds.Count);
		}

		/// <summary>
		/// A two-letter partial value in the second argument matches 0IG4G4 and 0INRQQ. 0IG4G4 also
		/// matched the first-argument search above, so one patient can be found through either
		/// field.
		/// </summary>
		[Test]
		public void FindPatients_PartialFirstName()
		{
			string firstName = "";
			string lastName = "Ca";

			ArrayList patIds = Bl.FindPatients(firstName, lastName);

			Assert.IsTrue(patIds.Contains("0IG4G4"));
			Assert.IsTrue(patIds.Contains("0INRQQ"));
			Assert.AreEqual(2, patIds.Count);
		}

		/// <summary>
		/// One letter in each argument, and exactly one patient must satisfy both. The
		/// first-argument prefix Ba already matches two patients, so B alone matches at least those
		/// two; a search joining the two conditions with OR would return two or more, so both
		/// conditions must hold together.
		/// </summary>
		[Test]
		public void FindPatients_PartialFirstAndLastName()
		{
			string firstName = "B";
			string lastName = "M";

			ArrayList patIds = Bl.FindPatients(firstName, lastName);

			Assert.AreEqual(1, patIds.Count);
		}

		/// <summary>
		/// No patient matches, and the expected result is null rather than an empty list, so
		/// callers must check for null before reading Count or calling Contains.
		/// </summary>
		[Test]
		public void FindPatients_DoesNotExist()
		{
			string firstName = "Not";
			string lastName = "There";
			
			Assert.IsNull(Bl.FindPatients(lastName, firstName));
		}

		#endregion 

		#region GetImage

		/// <summary>
		/// Looks up one sample file in the image view and checks each header field that GetImage
		/// copies into a VxImage, from exposure values through patient details.
		/// </summary>
		[Test]
		public void GetImage()
		{						
			DataView dv = Bl.Images;
			// DataView.Find searches by the Sort column, so Sort must be set to Filename first;
			// without a sort order Find throws instead of searching.
			dv.Sort = "Filename";
			// Find returns the matching row index or -1, and the result is used as an index
			// directly; if the file were not in the view, the indexer would throw before GetImage
			// runs rather than an assertion failing.
			VxImage img = Bl.GetImage(dv[dv.Find(Path.Combine(ImagePath, "7JHGKT02.JIF"))]);

			// The trailing string of each assertion names the field in the failure message, so a
			// mismatch points at the field that differs.
			Assert.AreEqual(0, img.Contrast, "Contrast");
			Assert.AreEqual(0, img.CRC, "CRC");
			Assert.AreEqual(0, img.Despeckle_0, "Despeckle_0");
			Assert.AreEqual(0, img.Despeckle_1, "Despeckle_1");
			Assert.AreEqual(0, img.Despeckle_2, "Despeckle_2");
			Assert.AreEqual("", img.DentistName, "");
			Assert.AreEqual(false, img.DisplayAsChildTeeth, "DisplayAsChildTeeth");
			Assert.AreEqual(0, img.ExposureCurrent, "ExposureCurrent");
			Assert.AreEqual(0, img.ExposureDose, "ExposureDose");
			Assert.AreEqual(0, img.ExposureTime, "ExposureTime");
			Assert.AreEqual(0, img.ExposureVoltage, "ExposureVoltage");
			// The expected capture time carries hours and minutes with seconds at zero, and
			// DateTime equality is exact, so the mapping must keep the time of day and not only
			// the date.
			Assert.AreEqual(new DateTime(2001, 9, 18, 9, 18, 0), img.ImageCaptureDate, "ImageCaptureDate");
			// ImageFileName holds the full path, the same string the view was searched by, not
			// just the bare file name.
			Assert.AreEqual(Path.Combine(ImagePath, "7JHGKT02.JIF"), img.ImageFileName, "ImageFileName");
			Assert.AreEqual("", img.ImageNotes, "ImageNotes");
			// Enum fields are compared by value, so a header code mapped to a different member of
			// VxImageSource or VxImageType fails here.
			Assert.AreEqual(VxImageSource.Unknown, img.ImageSource, "ImageSource");
			Assert.AreEqual(VxImageType.Intraoral, img.ImageType, "ImageType");
			Assert.AreEqual(false, img.IsRealXray, "IsRealXray");
			Assert.AreEqual(0, img.Laterality, "Laterality");
			Assert.AreEqual(0, img.LL, "LL");
			Assert.AreEqual(2, img.Number, "Number");
			Assert.AreEqual(0, img.OptimizerDetails, "OptimizerDetails");
			Assert.AreEqual(0, img.OptimizerIntensity, "OptimizerIntensity");
			Assert.AreEqual(0, img.OptimizerNoise, "OptimizerNoise");
			Assert.AreEqual(new DateTime(1900, 1, 1), img.PatientBirthdate, "PatientBirthdate");
			// These patient fields come from the same file. It belongs to 7JHGKT, the only patient
			// whose images pass the IsPregnant filter, and PatientIsPregnant is expected true to
			// match.
			Assert.AreEqual("Pregnant", img.PatientFirstName, "PatientFirstName");
			Assert.AreEqual(PatientGender.Female, img.PatientGender, "PatientGender");
			Assert.AreEqual("7JHGKT", img.PatientID, "PatientID");
			Assert.AreEqual(true, img.PatientIsPregnant, "PatientIsPregnant");
			Assert.AreEqual("Female", img.PatientLastName, "PatientLastName");
			Assert.AreEqual(0, img.PositionerType, "PositionerType");
			Assert.AreEqual(VxProjection.Unknown, img.Projection, "Projection");
			Assert.AreEqual(false, img.RawImage, "RawImage");
			Assert.AreEqual(0, img.Resolution, "Resolution");
			Assert.AreEqual(false, img.SoftTissueFilter, "SoftTissueFilter");
			Assert.AreEqual(0, img.SoftTissueFilterBone, "SoftTissueFilterBone");
			Assert.AreEqual(0, img.SoftTissueFilterSoft, "SoftTissueFilterSoft");
			Assert.AreEqual(0, img.SoftTissueFilterTransition, "SoftTissueFilterTransition");
			Assert.AreEqual(false, img.Spine, "Spine");
			Assert.AreEqual(0, img.TreatmentFlags2, "TreatmentFlags2");
			Assert.AreEqual(0, img.TreatmentSpatial, "TreatmentSpatial");
		}

		#endregion 

		#region Init

		/// <summary>
		/// Counts the three views from the shared instance: 18 patients, 123 images, five image
		/// types. These totals are the base that the filter and lookup tests add up against.
		/// </summary>
		[Test]
		public void Init()
		{	
			DataView dv;

			dv = Bl.Patients;
			Assert.AreEqual(18, dv.Count);

			dv = Bl.Images;
			// 123 is the same total that the no-filter image tests probe file by file.
			Assert.AreEqual(123, dv.Count);

			dv = Bl.ImageTypes;
			Assert.AreEqual(5, dv.Count);
		}

		/// <summary>
		/// The first load is held before it builds its data set and the second while it reads the
		/// headers. The second waits for the first, so each load reports the whole archive and
		/// neither takes up the other's data set half built.
		/// </summary>
		[Test]
		public void Init_DuringALoad_WaitsForIt()
		{
			// A synchronized wrapper, because DataLoaded handlers may run on a thread other than
			// the one polling Count below. Each entry is the image count seen when a load reported
			// itself finished.
			ArrayList counts = ArrayList.Synchronized(new ArrayList());
			// Each flag lets its hold fire once: the first Processing event and the first status
			// callback of the second load sleep, and every later call passes straight through.
			bool holdProcessing = true, holdStatus = true;
			// An anonymous method with no parameter list fits the handler type whatever its
			// parameters. The one-second sleep keeps the first load parked inside its Processing
			// event while the second Init call is made.
			VxInfoEventHandler hold = delegate { if (holdProcessing) { holdProcessing = false; Thread.Sleep(1000); } };
			// Reads Bl.Images at the moment each load reports, so a load that finished on a
			// half-built data set would record fewer than 123.
			VxInfoEventHandler loaded = delegate { counts.Add(Bl.Images.Count); };
			// Attached before either Init call so that no event of either load is missed.
			Bl.Processing += hold;
			Bl.DataLoaded += loaded;
			try
			{
				// Started with an empty callback; the Processing hold is what stalls this load.
				Bl.Init(delegate { });
				// The second load's callback sleeps on its first call, holding that load as well,
				// so the two loads overlap.
				Bl.Init(delegate { if (holdStatus) { holdStatus = false; Thread.Sleep(1000); } });
				// Polls every 100 ms until two loads have reported, giving up after 200 rounds,
				// about 20 seconds. On timeout the assertion below fails with fewer than two
				// entries instead of the test hanging.
				for (int wait = 0; counts.Count < 2 && wait < 200; wait++)
					Thread.Sleep(100);
			}
			finally
			{
				// Both handlers are detached in finally even when waiting fails, so the shared
				// instance does not keep sleeping or counting in later tests.
				Bl.Processing -= hold;
				Bl.DataLoaded -= loaded;
			}
			// NUnit compares the two arrays element by element: exactly two reports, each seeing
			// all 123 images. A third report or a short count fails the test.
			Assert.AreEqual(new int[] { 123, 123 }, counts.ToArray());
		}

		#endregion

		#region LoadRes

		/// <summary>
		/// Each call looks up a resource by key with an empty second argument and compares the text
		/// it returns with the expected string.
		/// </summary>
		[Test]
		public void LoadRes()
		{
			Assert.AreEqual(Bl.LoadRes("Application.Name", ""),						"VixWin Logbook");
			Assert.AreEqual(Bl.LoadRes("Patient.WasPregnant", ""),					"was pregnant");
			Assert.AreEqual(Bl.LoadRes("Patient.WasNotPregnant", ""),				"was not pregnant");
			Assert.AreEqual(Bl.LoadRes("Patient.Male", ""),							"male");
			Assert.AreEqual(Bl.LoadRes("Patient.Female", ""),						"female");
			Assert.AreEqual(Bl.LoadRes("Patient.Lastname", ""),						"Lastname");
			Assert.AreEqual(Bl.LoadRes("Patient.Firstname", ""),					"Firstname");
			Assert.AreEqual(Bl.LoadRes("Patient.Birthdate", ""),					"Birthdate");
			Assert.AreEqual(Bl.LoadRes("Image.AcquisitionDate", ""),				"Acquisition date");
			Assert.AreEqual(Bl.LoadRes("Image.Toothnumber", ""),					"Toothnumber");
			Assert.AreEqual(Bl.LoadRes("Image.Imagetype", ""),						"Type");
			Assert.AreEqual(Bl.LoadRes("Image.Source", ""),							"Source");
			Assert.AreEqual(Bl.LoadRes("Image.Voltage", ""),						"Voltage");
			Assert.AreEqual(Bl.LoadRes("Image.Current", ""),						"Current");
			Assert.AreEqual(Bl.LoadRes("Image.Time", ""),							"Time");
			Assert.AreEqual(Bl.LoadRes("Image.Dose", ""),							"Dose");
			Assert.AreEqual(Bl.LoadRes("Print.ListByPatients", ""),					"Image List grouped by patients");
			Assert.AreEqual(Bl.LoadRes("Patient.LastNameUnknown", ""),				"UNKNOWN");
			Assert.AreEqual(Bl.LoadRes("Print.ListByImagetype", ""),				"Image List grouped by image type");
			// The doubled backslash in the C# literal makes the expected text contain a backslash
			// followed by n, not a line break, so the resource must store those two characters
			// literally.
			Assert.AreEqual(Bl.LoadRes("Warning.Vic32DllNotFound", ""),				"Can't read VixWin image headers\\n(vic32.dll is missing)");

			// An unknown key must not come back as the key itself; the test does not fix what is
			// returned instead.
			Assert.AreNotEqual(Bl.LoadRes("Invalid Resource", ""),					"Invalid Resource");
		}

		#endregion

		#region Images_Filter

		/// <summary>
		/// With the no-filter expression, every sample file must be in the image view; each is
		/// probed by its full path.
		/// </summary>
		[Test]
		public void ImageFilter_All()
		{
			// A single space, not an empty string, is the expression these tests use for no
			// filter.
			QueryData(" ");

			DataView dv = Bl.Images; 
			// Sorting by Filename is what makes each Find below search that column; without it
			// Find throws.
			dv.Sort = "Filename";

			// Find returns a row index, 0 or more, when a row's Filename equals the full path, and
			// -1 when none does. The extra arguments format the failure message with the file
			// name.
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ00.JIF")) >= 0, "Filename: {0}", "0IENKQ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ01.JIF")) >= 0, "Filename: {0}", "0IENKQ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ02.JIF")) >= 0, "Filename: {0}", "0IENKQ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ03.JIF")) >= 0, "Filename: {0}", "0IENKQ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML00.JIF")) >= 0, "Filename: {0}", "0IF5ML00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML01.JIF")) >= 0, "Filename: {0}", "0IF5ML01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML02.JIF")) >= 0, "Filename: {0}", "0IF5ML02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML03.JIF")) >= 0, "Filename: {0}", "0IF5ML03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML04.JIF")) >= 0, "Filename: {0}", "0IF5ML04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML05.JIF")) >= 0, "Filename: {0}", "0IF5ML05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML06.JIF")) >= 0, "Filename: {0}", "0IF5ML06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML07.JIF")) >= 0, "Filename: {0}", "0IF5ML07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML08.JIF")) >= 0, "Filename: {0}", "0IF5ML08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML09.JIF")) >= 0, "Filename: {0}", "0IF5ML09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IFPBB00.JIF")) >= 0, "Filename: {0}", "0IFPBB00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IFPBB01.JIF")) >= 0, "Filename: {0}", "0IFPBB01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G400.JIF")) >= 0, "Filename: {0}", "0IG4G400.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G401.JIF")) >= 0, "Filename: {0}", "0IG4G401.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G402.JIF")) >= 0, "Filename: {0}", "0IG4G402.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G403.JIF")) >= 0, "Filename: {0}", "0IG4G403.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G404.JIF")) >= 0, "Filename: {0}", "0IG4G404.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G405.JIF")) >= 0, "Filename: {0}", "0IG4G405.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G406.JIF")) >= 0, "Filename: {0}", "0IG4G406.JIF");
			// No file named 0IG4G407 is in the view; that patient has nine images, which
			// ImageFilter_LastName counts.
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G408.JIF")) >= 0, "Filename: {0}", "0IG4G408.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G409.JIF")) >= 0, "Filename: {0}", "0IG4G409.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K400.JIF")) >= 0, "Filename: {0}", "0IG6K400.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K401.JIF")) >= 0, "Filename: {0}", "0IG6K401.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K402.JIF")) >= 0, "Filename: {0}", "0IG6K402.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K403.JIF")) >= 0, "Filename: {0}", "0IG6K403.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL600.JIF")) >= 0, "Filename: {0}", "0IHTL600.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL601.JIF")) >= 0, "Filename: {0}", "0IHTL601.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL602.JIF")) >= 0, "Filename: {0}", "0IHTL602.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL603.JIF")) >= 0, "Filename: {0}", "0IHTL603.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL604.JIF")) >= 0, "Filename: {0}", "0IHTL604.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL605.JIF")) >= 0, "Filename: {0}", "0IHTL605.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG00.JIF")) >= 0, "Filename: {0}", "0IKEVG00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG01.JIF")) >= 0, "Filename: {0}", "0IKEVG01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG02.JIF")) >= 0, "Filename: {0}", "0IKEVG02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG03.JIF")) >= 0, "Filename: {0}", "0IKEVG03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG04.JIF")) >= 0, "Filename: {0}", "0IKEVG04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ00.JIF")) >= 0, "Filename: {0}", "0IKMSJ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ01.JIF")) >= 0, "Filename: {0}", "0IKMSJ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ02.JIF")) >= 0, "Filename: {0}", "0IKMSJ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ03.JIF")) >= 0, "Filename: {0}", "0IKMSJ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ04.JIF")) >= 0, "Filename: {0}", "0IKMSJ04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ05.JIF")) >= 0, "Filename: {0}", "0IKMSJ05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ06.JIF")) >= 0, "Filename: {0}", "0IKMSJ06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ07.JIF")) >= 0, "Filename: {0}", "0IKMSJ07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ08.JIF")) >= 0, "Filename: {0}", "0IKMSJ08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ09.JIF")) >= 0, "Filename: {0}", "0IKMSJ09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ0A.JIF")) >= 0, "Filename: {0}", "0IKMSJ0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ0B.JIF")) >= 0, "Filename: {0}", "0IKMSJ0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC00.JIF")) >= 0, "Filename: {0}", "0IKRGC00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC01.JIF")) >= 0, "Filename: {0}", "0IKRGC01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC02.JIF")) >= 0, "Filename: {0}", "0IKRGC02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC03.JIF")) >= 0, "Filename: {0}", "0IKRGC03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC04.JIF")) >= 0, "Filename: {0}", "0IKRGC04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC05.JIF")) >= 0, "Filename: {0}", "0IKRGC05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC06.JIF")) >= 0, "Filename: {0}", "0IKRGC06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC07.JIF")) >= 0, "Filename: {0}", "0IKRGC07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC08.JIF")) >= 0, "Filename: {0}", "0IKRGC08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC09.JIF")) >= 0, "Filename: {0}", "0IKRGC09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0A.JIF")) >= 0, "Filename: {0}", "0IKRGC0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0B.JIF")) >= 0, "Filename: {0}", "0IKRGC0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0C.JIF")) >= 0, "Filename: {0}", "0IKRGC0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0D.JIF")) >= 0, "Filename: {0}", "0IKRGC0D.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0E.JIF")) >= 0, "Filename: {0}", "0IKRGC0E.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0F.JIF")) >= 0, "Filename: {0}", "0IKRGC0F.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC10.JIF")) >= 0, "Filename: {0}", "0IKRGC10.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC11.JIF")) >= 0, "Filename: {0}", "0IKRGC11.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IMONK00.JIF")) >= 0, "Filename: {0}", "0IMONK00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IMONK01.JIF")) >= 0, "Filename: {0}", "0IMONK01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IN8VH00.JIF")) >= 0, "Filename: {0}", "0IN8VH00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IN8VH01.JIF")) >= 0, "Filename: {0}", "0IN8VH01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ00.JIF")) >= 0, "Filename: {0}", "0INRQQ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ01.JIF")) >= 0, "Filename: {0}", "0INRQQ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ02.JIF")) >= 0, "Filename: {0}", "0INRQQ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ03.JIF")) >= 0, "Filename: {0}", "0INRQQ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ04.JIF")) >= 0, "Filename: {0}", "0INRQQ04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ05.JIF")) >= 0, "Filename: {0}", "0INRQQ05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ06.JIF")) >= 0, "Filename: {0}", "0INRQQ06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ07.JIF")) >= 0, "Filename: {0}", "0INRQQ07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ08.JIF")) >= 0, "Filename: {0}", "0INRQQ08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ09.JIF")) >= 0, "Filename: {0}", "0INRQQ09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0A.JIF")) >= 0, "Filename: {0}", "0INRQQ0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0B.JIF")) >= 0, "Filename: {0}", "0INRQQ0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0C.JIF")) >= 0, "Filename: {0}", "0INRQQ0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0D.JIF")) >= 0, "Filename: {0}", "0INRQQ0D.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0E.JIF")) >= 0, "Filename: {0}", "0INRQQ0E.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0F.JIF")) >= 0, "Filename: {0}", "0INRQQ0F.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ10.JIF")) >= 0, "Filename: {0}", "0INRQQ10.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ11.JIF")) >= 0, "Filename: {0}", "0INRQQ11.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ12.JIF")) >= 0, "Filename: {0}", "0INRQQ12.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ13.JIF")) >= 0, "Filename: {0}", "0INRQQ13.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ14.JIF")) >= 0, "Filename: {0}", "0INRQQ14.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ15.JIF")) >= 0, "Filename: {0}", "0INRQQ15.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE00.JIF")) >= 0, "Filename: {0}", "0IO7AE00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0A.JIF")) >= 0, "Filename: {0}", "0IO7AE0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0B.JIF")) >= 0, "Filename: {0}", "0IO7AE0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0C.JIF")) >= 0, "Filename: {0}", "0IO7AE0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR00.JIF")) >= 0, "Filename: {0}", "0IVGUR00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR01.JIF")) >= 0, "Filename: {0}", "0IVGUR01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR02.JIF")) >= 0, "Filename: {0}", "0IVGUR02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR03.JIF")) >= 0, "Filename: {0}", "0IVGUR03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR04.JIF")) >= 0, "Filename: {0}", "0IVGUR04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR17.JIF")) >= 0, "Filename: {0}", "0IVGUR17.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR18.JIF")) >= 0, "Filename: {0}", "0IVGUR18.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR19.JIF")) >= 0, "Filename: {0}", "0IVGUR19.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006000.JIF")) >= 0, "Filename: {0}", "0J006000.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006001.JIF")) >= 0, "Filename: {0}", "0J006001.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006002.JIF")) >= 0, "Filename: {0}", "0J006002.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006003.JIF")) >= 0, "Filename: {0}", "0J006003.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006004.JIF")) >= 0, "Filename: {0}", "0J006004.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK00.JIF")) >= 0, "Filename: {0}", "0J5AFK00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK01.JIF")) >= 0, "Filename: {0}", "0J5AFK01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK02.JIF")) >= 0, "Filename: {0}", "0J5AFK02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0JAAH300.JIF")) >= 0, "Filename: {0}", "0JAAH300.JIF");
			// Files ending in .TIF sit alongside .JIF ones; three of patient 7JHGKT's six files
			// are .TIF and the view lists both kinds.
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT00.TIF")) >= 0, "Filename: {0}", "7JHGKT00.TIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT01.TIF")) >= 0, "Filename: {0}", "7JHGKT01.TIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT02.JIF")) >= 0, "Filename: {0}", "7JHGKT02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT03.JIF")) >= 0, "Filename: {0}", "7JHGKT03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT04.JIF")) >= 0, "Filename: {0}", "7JHGKT04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT05.TIF")) >= 0, "Filename: {0}", "7JHGKT05.TIF");

			// 123 distinct names found and a count of 123 mean the view holds exactly these files,
			// each once.
			Assert.AreEqual(123, dv.Count);
		}

		/// <summary>
		/// The bare column name as the condition keeps rows whose IsRealXray value is true.
		/// </summary>
		[Test]
		public void ImageFilter_RealXray()
		{
			QueryData("(IsRealXray)");

			DataView dv = Bl.Images; 
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ00.JIF")) >= 0, "Filename: {0}", "0IENKQ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ01.JIF")) >= 0, "Filename: {0}", "0IENKQ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ02.JIF")) >= 0, "Filename: {0}", "0IENKQ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ03.JIF")) >= 0, "Filename: {0}", "0IENKQ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML00.JIF")) >= 0, "Filename: {0}", "0IF5ML00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML01.JIF")) >= 0, "Filename: {0}", "0IF5ML01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML02.JIF")) >= 0, "Filename: {0}", "0IF5ML02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML03.JIF")) >= 0, "Filename: {0}", "0IF5ML03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML04.JIF")) >= 0, "Filename: {0}", "0IF5ML04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML05.JIF")) >= 0, "Filename: {0}", "0IF5ML05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML06.JIF")) >= 0, "Filename: {0}", "0IF5ML06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML07.JIF")) >= 0, "Filename: {0}", "0IF5ML07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML08.JIF")) >= 0, "Filename: {0}", "0IF5ML08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML09.JIF")) >= 0, "Filename: {0}", "0IF5ML09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IFPBB00.JIF")) >= 0, "Filename: {0}", "0IFPBB00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IFPBB01.JIF")) >= 0, "Filename: {0}", "0IFPBB01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G400.JIF")) >= 0, "Filename: {0}", "0IG4G400.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G401.JIF")) >= 0, "Filename: {0}", "0IG4G401.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G402.JIF")) >= 0, "Filename: {0}", "0IG4G402.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G403.JIF")) >= 0, "Filename: {0}", "0IG4G403.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G404.JIF")) >= 0, "Filename: {0}", "0IG4G404.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G405.JIF")) >= 0, "Filename: {0}", "0IG4G405.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G406.JIF")) >= 0, "Filename: {0}", "0IG4G406.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G408.JIF")) >= 0, "Filename: {0}", "0IG4G408.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G409.JIF")) >= 0, "Filename: {0}", "0IG4G409.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K400.JIF")) >= 0, "Filename: {0}", "0IG6K400.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K401.JIF")) >= 0, "Filename: {0}", "0IG6K401.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K402.JIF")) >= 0, "Filename: {0}", "0IG6K402.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K403.JIF")) >= 0, "Filename: {0}", "0IG6K403.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL600.JIF")) >= 0, "Filename: {0}", "0IHTL600.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL601.JIF")) >= 0, "Filename: {0}", "0IHTL601.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL602.JIF")) >= 0, "Filename: {0}", "0IHTL602.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL603.JIF")) >= 0, "Filename: {0}", "0IHTL603.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL604.JIF")) >= 0, "Filename: {0}", "0IHTL604.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL605.JIF")) >= 0, "Filename: {0}", "0IHTL605.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG03.JIF")) >= 0, "Filename: {0}", "0IKEVG03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG04.JIF")) >= 0, "Filename: {0}", "0IKEVG04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ00.JIF")) >= 0, "Filename: {0}", "0IKMSJ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ01.JIF")) >= 0, "Filename: {0}", "0IKMSJ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ02.JIF")) >= 0, "Filename: {0}", "0IKMSJ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ03.JIF")) >= 0, "Filename: {0}", "0IKMSJ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ04.JIF")) >= 0, "Filename: {0}", "0IKMSJ04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ05.JIF")) >= 0, "Filename: {0}", "0IKMSJ05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ06.JIF")) >= 0, "Filename: {0}", "0IKMSJ06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ07.JIF")) >= 0, "Filename: {0}", "0IKMSJ07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ08.JIF")) >= 0, "Filename: {0}", "0IKMSJ08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ09.JIF")) >= 0, "Filename: {0}", "0IKMSJ09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ0A.JIF")) >= 0, "Filename: {0}", "0IKMSJ0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ0B.JIF")) >= 0, "Filename: {0}", "0IKMSJ0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC00.JIF")) >= 0, "Filename: {0}", "0IKRGC00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC01.JIF")) >= 0, "Filename: {0}", "0IKRGC01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC02.JIF")) >= 0, "Filename: {0}", "0IKRGC02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC03.JIF")) >= 0, "Filename: {0}", "0IKRGC03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC04.JIF")) >= 0, "Filename: {0}", "0IKRGC04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC05.JIF")) >= 0, "Filename: {0}", "0IKRGC05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC06.JIF")) >= 0, "Filename: {0}", "0IKRGC06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC07.JIF")) >= 0, "Filename: {0}", "0IKRGC07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC08.JIF")) >= 0, "Filename: {0}", "0IKRGC08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC09.JIF")) >= 0, "Filename: {0}", "0IKRGC09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0A.JIF")) >= 0, "Filename: {0}", "0IKRGC0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0B.JIF")) >= 0, "Filename: {0}", "0IKRGC0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0C.JIF")) >= 0, "Filename: {0}", "0IKRGC0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0D.JIF")) >= 0, "Filename: {0}", "0IKRGC0D.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0E.JIF")) >= 0, "Filename: {0}", "0IKRGC0E.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0F.JIF")) >= 0, "Filename: {0}", "0IKRGC0F.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC10.JIF")) >= 0, "Filename: {0}", "0IKRGC10.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC11.JIF")) >= 0, "Filename: {0}", "0IKRGC11.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IMONK00.JIF")) >= 0, "Filename: {0}", "0IMONK00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IMONK01.JIF")) >= 0, "Filename: {0}", "0IMONK01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IN8VH00.JIF")) >= 0, "Filename: {0}", "0IN8VH00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IN8VH01.JIF")) >= 0, "Filename: {0}", "0IN8VH01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ00.JIF")) >= 0, "Filename: {0}", "0INRQQ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ01.JIF")) >= 0, "Filename: {0}", "0INRQQ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ02.JIF")) >= 0, "Filename: {0}", "0INRQQ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ03.JIF")) >= 0, "Filename: {0}", "0INRQQ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ04.JIF")) >= 0, "Filename: {0}", "0INRQQ04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ05.JIF")) >= 0, "Filename: {0}", "0INRQQ05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ06.JIF")) >= 0, "Filename: {0}", "0INRQQ06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ07.JIF")) >= 0, "Filename: {0}", "0INRQQ07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ08.JIF")) >= 0, "Filename: {0}", "0INRQQ08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ09.JIF")) >= 0, "Filename: {0}", "0INRQQ09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0A.JIF")) >= 0, "Filename: {0}", "0INRQQ0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0B.JIF")) >= 0, "Filename: {0}", "0INRQQ0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0C.JIF")) >= 0, "Filename: {0}", "0INRQQ0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0D.JIF")) >= 0, "Filename: {0}", "0INRQQ0D.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0E.JIF")) >= 0, "Filename: {0}", "0INRQQ0E.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0F.JIF")) >= 0, "Filename: {0}", "0INRQQ0F.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ10.JIF")) >= 0, "Filename: {0}", "0INRQQ10.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ11.JIF")) >= 0, "Filename: {0}", "0INRQQ11.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ12.JIF")) >= 0, "Filename: {0}", "0INRQQ12.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ13.JIF")) >= 0, "Filename: {0}", "0INRQQ13.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ14.JIF")) >= 0, "Filename: {0}", "0INRQQ14.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ15.JIF")) >= 0, "Filename: {0}", "0INRQQ15.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE00.JIF")) >= 0, "Filename: {0}", "0IO7AE00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0A.JIF")) >= 0, "Filename: {0}", "0IO7AE0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0B.JIF")) >= 0, "Filename: {0}", "0IO7AE0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0C.JIF")) >= 0, "Filename: {0}", "0IO7AE0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR00.JIF")) >= 0, "Filename: {0}", "0IVGUR00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR01.JIF")) >= 0, "Filename: {0}", "0IVGUR01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR04.JIF")) >= 0, "Filename: {0}", "0IVGUR04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006004.JIF")) >= 0, "Filename: {0}", "0J006004.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK00.JIF")) >= 0, "Filename: {0}", "0J5AFK00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK01.JIF")) >= 0, "Filename: {0}", "0J5AFK01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0JAAH300.JIF")) >= 0, "Filename: {0}", "0JAAH300.JIF");

			// 104 kept here plus the 19 rejected below make 123, so every sample image is on one
			// side or the other.
			Assert.AreEqual(104, dv.Count);

			// The rejected files are every Type=1 and Type=2 image (3 + 10, see the Type tests)
			// plus all six files of 7JHGKT, including its panoramic and ceph ones.
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0IKEVG00.JIF")) >= 0, "Filename: {0}", "0IKEVG00.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0IKEVG01.JIF")) >= 0, "Filename: {0}", "0IKEVG01.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0IKEVG02.JIF")) >= 0, "Filename: {0}", "0IKEVG02.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0IVGUR02.JIF")) >= 0, "Filename: {0}", "0IVGUR02.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0IVGUR03.JIF")) >= 0, "Filename: {0}", "0IVGUR03.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0IVGUR17.JIF")) >= 0, "Filename: {0}", "0IVGUR17.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0IVGUR18.JIF")) >= 0, "Filename: {0}", "0IVGUR18.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0IVGUR19.JIF")) >= 0, "Filename: {0}", "0IVGUR19.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0J006000.JIF")) >= 0, "Filename: {0}", "0J006000.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0J006001.JIF")) >= 0, "Filename: {0}", "0J006001.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0J006002.JIF")) >= 0, "Filename: {0}", "0J006002.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0J006003.JIF")) >= 0, "Filename: {0}", "0J006003.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "0J5AFK02.JIF")) >= 0, "Filename: {0}", "0J5AFK02.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "7JHGKT00.TIF")) >= 0, "Filename: {0}", "7JHGKT00.TIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "7JHGKT01.TIF")) >= 0, "Filename: {0}", "7JHGKT01.TIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "7JHGKT02.JIF")) >= 0, "Filename: {0}", "7JHGKT02.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "7JHGKT03.JIF")) >= 0, "Filename: {0}", "7JHGKT03.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "7JHGKT04.JIF")) >= 0, "Filename: {0}", "7JHGKT04.JIF");
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "7JHGKT05.TIF")) >= 0, "Filename: {0}", "7JHGKT05.TIF");
		}

		/// <summary>
		/// The not operator negates the boolean column: 117 images pass, and with the 6 of
		/// ImageFilter_Pregnant that makes 123.
		/// </summary>
		[Test]
		public void ImageFilter_NotPregnant()
		{
			QueryData("(not IsPregnant)");

			DataView dv = Bl.Images; 
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ00.JIF")) >= 0, "Filename: {0}", "0IENKQ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ01.JIF")) >= 0, "Filename: {0}", "0IENKQ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ02.JIF")) >= 0, "Filename: {0}", "0IENKQ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ03.JIF")) >= 0, "Filename: {0}", "0IENKQ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML00.JIF")) >= 0, "Filename: {0}", "0IF5ML00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML01.JIF")) >= 0, "Filename: {0}", "0IF5ML01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML02.JIF")) >= 0, "Filename: {0}", "0IF5ML02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML03.JIF")) >= 0, "Filename: {0}", "0IF5ML03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML04.JIF")) >= 0, "Filename: {0}", "0IF5ML04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML05.JIF")) >= 0, "Filename: {0}", "0IF5ML05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML06.JIF")) >= 0, "Filename: {0}", "0IF5ML06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML07.JIF")) >= 0, "Filename: {0}", "0IF5ML07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML08.JIF")) >= 0, "Filename: {0}", "0IF5ML08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML09.JIF")) >= 0, "Filename: {0}", "0IF5ML09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IFPBB00.JIF")) >= 0, "Filename: {0}", "0IFPBB00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IFPBB01.JIF")) >= 0, "Filename: {0}", "0IFPBB01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G400.JIF")) >= 0, "Filename: {0}", "0IG4G400.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G401.JIF")) >= 0, "Filename: {0}", "0IG4G401.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G402.JIF")) >= 0, "Filename: {0}", "0IG4G402.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G403.JIF")) >= 0, "Filename: {0}", "0IG4G403.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G404.JIF")) >= 0, "Filename: {0}", "0IG4G404.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G405.JIF")) >= 0, "Filename: {0}", "0IG4G405.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G406.JIF")) >= 0, "Filename: {0}", "0IG4G406.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G408.JIF")) >= 0, "Filename: {0}", "0IG4G408.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G409.JIF")) >= 0, "Filename: {0}", "0IG4G409.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K400.JIF")) >= 0, "Filename: {0}", "0IG6K400.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K401.JIF")) >= 0, "Filename: {0}", "0IG6K401.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K402.JIF")) >= 0, "Filename: {0}", "0IG6K402.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K403.JIF")) >= 0, "Filename: {0}", "0IG6K403.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL600.JIF")) >= 0, "Filename: {0}", "0IHTL600.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL601.JIF")) >= 0, "Filename: {0}", "0IHTL601.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL602.JIF")) >= 0, "Filename: {0}", "0IHTL602.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL603.JIF")) >= 0, "Filename: {0}", "0IHTL603.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL604.JIF")) >= 0, "Filename: {0}", "0IHTL604.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL605.JIF")) >= 0, "Filename: {0}", "0IHTL605.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG00.JIF")) >= 0, "Filename: {0}", "0IKEVG00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG01.JIF")) >= 0, "Filename: {0}", "0IKEVG01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG02.JIF")) >= 0, "Filename: {0}", "0IKEVG02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG03.JIF")) >= 0, "Filename: {0}", "0IKEVG03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG04.JIF")) >= 0, "Filename: {0}", "0IKEVG04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ00.JIF")) >= 0, "Filename: {0}", "0IKMSJ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ01.JIF")) >= 0, "Filename: {0}", "0IKMSJ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ02.JIF")) >= 0, "Filename: {0}", "0IKMSJ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ03.JIF")) >= 0, "Filename: {0}", "0IKMSJ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ04.JIF")) >= 0, "Filename: {0}", "0IKMSJ04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ05.JIF")) >= 0, "Filename: {0}", "0IKMSJ05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ06.JIF")) >= 0, "Filename: {0}", "0IKMSJ06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ07.JIF")) >= 0, "Filename: {0}", "0IKMSJ07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ08.JIF")) >= 0, "Filename: {0}", "0IKMSJ08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ09.JIF")) >= 0, "Filename: {0}", "0IKMSJ09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ0A.JIF")) >= 0, "Filename: {0}", "0IKMSJ0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ0B.JIF")) >= 0, "Filename: {0}", "0IKMSJ0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC00.JIF")) >= 0, "Filename: {0}", "0IKRGC00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC01.JIF")) >= 0, "Filename: {0}", "0IKRGC01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC02.JIF")) >= 0, "Filename: {0}", "0IKRGC02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC03.JIF")) >= 0, "Filename: {0}", "0IKRGC03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC04.JIF")) >= 0, "Filename: {0}", "0IKRGC04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC05.JIF")) >= 0, "Filename: {0}", "0IKRGC05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC06.JIF")) >= 0, "Filename: {0}", "0IKRGC06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC07.JIF")) >= 0, "Filename: {0}", "0IKRGC07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC08.JIF")) >= 0, "Filename: {0}", "0IKRGC08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC09.JIF")) >= 0, "Filename: {0}", "0IKRGC09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0A.JIF")) >= 0, "Filename: {0}", "0IKRGC0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0B.JIF")) >= 0, "Filename: {0}", "0IKRGC0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0C.JIF")) >= 0, "Filename: {0}", "0IKRGC0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0D.JIF")) >= 0, "Filename: {0}", "0IKRGC0D.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0E.JIF")) >= 0, "Filename: {0}", "0IKRGC0E.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0F.JIF")) >= 0, "Filename: {0}", "0IKRGC0F.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC10.JIF")) >= 0, "Filename: {0}", "0IKRGC10.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC11.JIF")) >= 0, "Filename: {0}", "0IKRGC11.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IMONK00.JIF")) >= 0, "Filename: {0}", "0IMONK00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IMONK01.JIF")) >= 0, "Filename: {0}", "0IMONK01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IN8VH00.JIF")) >= 0, "Filename: {0}", "0IN8VH00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IN8VH01.JIF")) >= 0, "Filename: {0}", "0IN8VH01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ00.JIF")) >= 0, "Filename: {0}", "0INRQQ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ01.JIF")) >= 0, "Filename: {0}", "0INRQQ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ02.JIF")) >= 0, "Filename: {0}", "0INRQQ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ03.JIF")) >= 0, "Filename: {0}", "0INRQQ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ04.JIF")) >= 0, "Filename: {0}", "0INRQQ04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ05.JIF")) >= 0, "Filename: {0}", "0INRQQ05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ06.JIF")) >= 0, "Filename: {0}", "0INRQQ06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ07.JIF")) >= 0, "Filename: {0}", "0INRQQ07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ08.JIF")) >= 0, "Filename: {0}", "0INRQQ08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ09.JIF")) >= 0, "Filename: {0}", "0INRQQ09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0A.JIF")) >= 0, "Filename: {0}", "0INRQQ0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0B.JIF")) >= 0, "Filename: {0}", "0INRQQ0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0C.JIF")) >= 0, "Filename: {0}", "0INRQQ0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0D.JIF")) >= 0, "Filename: {0}", "0INRQQ0D.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0E.JIF")) >= 0, "Filename: {0}", "0INRQQ0E.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0F.JIF")) >= 0, "Filename: {0}", "0INRQQ0F.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ10.JIF")) >= 0, "Filename: {0}", "0INRQQ10.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ11.JIF")) >= 0, "Filename: {0}", "0INRQQ11.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ12.JIF")) >= 0, "Filename: {0}", "0INRQQ12.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ13.JIF")) >= 0, "Filename: {0}", "0INRQQ13.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ14.JIF")) >= 0, "Filename: {0}", "0INRQQ14.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ15.JIF")) >= 0, "Filename: {0}", "0INRQQ15.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE00.JIF")) >= 0, "Filename: {0}", "0IO7AE00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0A.JIF")) >= 0, "Filename: {0}", "0IO7AE0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0B.JIF")) >= 0, "Filename: {0}", "0IO7AE0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0C.JIF")) >= 0, "Filename: {0}", "0IO7AE0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR00.JIF")) >= 0, "Filename: {0}", "0IVGUR00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR01.JIF")) >= 0, "Filename: {0}", "0IVGUR01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR02.JIF")) >= 0, "Filename: {0}", "0IVGUR02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR03.JIF")) >= 0, "Filename: {0}", "0IVGUR03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR04.JIF")) >= 0, "Filename: {0}", "0IVGUR04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR17.JIF")) >= 0, "Filename: {0}", "0IVGUR17.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR18.JIF")) >= 0, "Filename: {0}", "0IVGUR18.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR19.JIF")) >= 0, "Filename: {0}", "0IVGUR19.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006000.JIF")) >= 0, "Filename: {0}", "0J006000.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006001.JIF")) >= 0, "Filename: {0}", "0J006001.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006002.JIF")) >= 0, "Filename: {0}", "0J006002.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006003.JIF")) >= 0, "Filename: {0}", "0J006003.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006004.JIF")) >= 0, "Filename: {0}", "0J006004.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK00.JIF")) >= 0, "Filename: {0}", "0J5AFK00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK01.JIF")) >= 0, "Filename: {0}", "0J5AFK01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK02.JIF")) >= 0, "Filename: {0}", "0J5AFK02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0JAAH300.JIF")) >= 0, "Filename: {0}", "0JAAH300.JIF");

			// 117 = 123 - 6: the only files missing from the list above are the six of 7JHGKT.
			Assert.AreEqual(117, dv.Count);
		}

		/// <summary>
		/// Only patient 7JHGKT's six files pass, three .TIF and three .JIF, which agrees with
		/// GetImage expecting PatientIsPregnant true for one of them.
		/// </summary>
		[Test]
		public void ImageFilter_Pregnant()
		{
			QueryData("(IsPregnant)");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT00.TIF")) >= 0, "Filename: {0}", "7JHGKT00.TIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT01.TIF")) >= 0, "Filename: {0}", "7JHGKT01.TIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT02.JIF")) >= 0, "Filename: {0}", "7JHGKT02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT03.JIF")) >= 0, "Filename: {0}", "7JHGKT03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT04.JIF")) >= 0, "Filename: {0}", "7JHGKT04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT05.TIF")) >= 0, "Filename: {0}", "7JHGKT05.TIF");

			Assert.AreEqual(6, dv.Count);
		}

		/// <summary>
		/// Neither -1 nor 0 matches any image; together with the counts for 1 to 5 summing to 123,
		/// every sample image has a Type from 1 to 5.
		/// </summary>
		[Test]
		public void ImageFilter_Type_Undefined()
		{
			QueryData("(Type=-1)");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			// An empty view is expected, not an error: the expression is valid and simply matches
			// nothing.
			Assert.AreEqual(0, dv.Count);
		}

		[Test]
		public void ImageFilter_Type_Unassigned()
		{
			QueryData("(Type=0)");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.AreEqual(0, dv.Count);
		}

		/// <summary>
		/// Three images, all of patient 0IKEVG; its other two files are Type 3.
		/// </summary>
		[Test]
		public void ImageFilter_Type_UnassignedXray()
		{
			QueryData("(Type=1)");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG00.JIF")) >= 0, "Filename: {0}", "0IKEVG00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG01.JIF")) >= 0, "Filename: {0}", "0IKEVG01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG02.JIF")) >= 0, "Filename: {0}", "0IKEVG02.JIF");

			Assert.AreEqual(3, dv.Count);
		}

		/// <summary>
		/// Ten images from three patients: five of 0IVGUR, four of 0J0060 and one of 0J5AFK.
		/// </summary>
		[Test]
		public void ImageFilter_Type_UnassignedColor()
		{
			QueryData("(Type=2)");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR02.JIF")) >= 0, "Filename: {0}", "0IVGUR02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR03.JIF")) >= 0, "Filename: {0}", "0IVGUR03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR17.JIF")) >= 0, "Filename: {0}", "0IVGUR17.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR18.JIF")) >= 0, "Filename: {0}", "0IVGUR18.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR19.JIF")) >= 0, "Filename: {0}", "0IVGUR19.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006000.JIF")) >= 0, "Filename: {0}", "0J006000.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006001.JIF")) >= 0, "Filename: {0}", "0J006001.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006002.JIF")) >= 0, "Filename: {0}", "0J006002.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006003.JIF")) >= 0, "Filename: {0}", "0J006003.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK02.JIF")) >= 0, "Filename: {0}", "0J5AFK02.JIF");

			Assert.AreEqual(10, dv.Count);
		}

		/// <summary>
		/// 106 images, the largest group. Adding the Type tests gives 3 + 10 + 106 + 2 + 2 = 123,
		/// so types 1 to 5 cover every image exactly once.
		/// </summary>
		[Test]
		public void ImageFilter_Type_Interoral()
		{
			QueryData("(Type=3)");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ00.JIF")) >= 0, "Filename: {0}", "0IENKQ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ01.JIF")) >= 0, "Filename: {0}", "0IENKQ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ02.JIF")) >= 0, "Filename: {0}", "0IENKQ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ03.JIF")) >= 0, "Filename: {0}", "0IENKQ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML00.JIF")) >= 0, "Filename: {0}", "0IF5ML00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML01.JIF")) >= 0, "Filename: {0}", "0IF5ML01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML02.JIF")) >= 0, "Filename: {0}", "0IF5ML02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML03.JIF")) >= 0, "Filename: {0}", "0IF5ML03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML04.JIF")) >= 0, "Filename: {0}", "0IF5ML04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML05.JIF")) >= 0, "Filename: {0}", "0IF5ML05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML06.JIF")) >= 0, "Filename: {0}", "0IF5ML06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML07.JIF")) >= 0, "Filename: {0}", "0IF5ML07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML08.JIF")) >= 0, "Filename: {0}", "0IF5ML08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML09.JIF")) >= 0, "Filename: {0}", "0IF5ML09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IFPBB00.JIF")) >= 0, "Filename: {0}", "0IFPBB00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IFPBB01.JIF")) >= 0, "Filename: {0}", "0IFPBB01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G400.JIF")) >= 0, "Filename: {0}", "0IG4G400.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G401.JIF")) >= 0, "Filename: {0}", "0IG4G401.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G402.JIF")) >= 0, "Filename: {0}", "0IG4G402.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G403.JIF")) >= 0, "Filename: {0}", "0IG4G403.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G404.JIF")) >= 0, "Filename: {0}", "0IG4G404.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G405.JIF")) >= 0, "Filename: {0}", "0IG4G405.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G406.JIF")) >= 0, "Filename: {0}", "0IG4G406.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G408.JIF")) >= 0, "Filename: {0}", "0IG4G408.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G409.JIF")) >= 0, "Filename: {0}", "0IG4G409.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K400.JIF")) >= 0, "Filename: {0}", "0IG6K400.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K401.JIF")) >= 0, "Filename: {0}", "0IG6K401.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K402.JIF")) >= 0, "Filename: {0}", "0IG6K402.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K403.JIF")) >= 0, "Filename: {0}", "0IG6K403.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL600.JIF")) >= 0, "Filename: {0}", "0IHTL600.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL601.JIF")) >= 0, "Filename: {0}", "0IHTL601.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL602.JIF")) >= 0, "Filename: {0}", "0IHTL602.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL603.JIF")) >= 0, "Filename: {0}", "0IHTL603.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL604.JIF")) >= 0, "Filename: {0}", "0IHTL604.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL605.JIF")) >= 0, "Filename: {0}", "0IHTL605.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG03.JIF")) >= 0, "Filename: {0}", "0IKEVG03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG04.JIF")) >= 0, "Filename: {0}", "0IKEVG04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ00.JIF")) >= 0, "Filename: {0}", "0IKMSJ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ01.JIF")) >= 0, "Filename: {0}", "0IKMSJ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ02.JIF")) >= 0, "Filename: {0}", "0IKMSJ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ03.JIF")) >= 0, "Filename: {0}", "0IKMSJ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ04.JIF")) >= 0, "Filename: {0}", "0IKMSJ04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ05.JIF")) >= 0, "Filename: {0}", "0IKMSJ05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ06.JIF")) >= 0, "Filename: {0}", "0IKMSJ06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ07.JIF")) >= 0, "Filename: {0}", "0IKMSJ07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ08.JIF")) >= 0, "Filename: {0}", "0IKMSJ08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ09.JIF")) >= 0, "Filename: {0}", "0IKMSJ09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ0A.JIF")) >= 0, "Filename: {0}", "0IKMSJ0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ0B.JIF")) >= 0, "Filename: {0}", "0IKMSJ0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC00.JIF")) >= 0, "Filename: {0}", "0IKRGC00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC01.JIF")) >= 0, "Filename: {0}", "0IKRGC01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC02.JIF")) >= 0, "Filename: {0}", "0IKRGC02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC03.JIF")) >= 0, "Filename: {0}", "0IKRGC03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC04.JIF")) >= 0, "Filename: {0}", "0IKRGC04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC05.JIF")) >= 0, "Filename: {0}", "0IKRGC05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC06.JIF")) >= 0, "Filename: {0}", "0IKRGC06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC07.JIF")) >= 0, "Filename: {0}", "0IKRGC07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC08.JIF")) >= 0, "Filename: {0}", "0IKRGC08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC09.JIF")) >= 0, "Filename: {0}", "0IKRGC09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0A.JIF")) >= 0, "Filename: {0}", "0IKRGC0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0B.JIF")) >= 0, "Filename: {0}", "0IKRGC0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0C.JIF")) >= 0, "Filename: {0}", "0IKRGC0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0D.JIF")) >= 0, "Filename: {0}", "0IKRGC0D.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0E.JIF")) >= 0, "Filename: {0}", "0IKRGC0E.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0F.JIF")) >= 0, "Filename: {0}", "0IKRGC0F.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC10.JIF")) >= 0, "Filename: {0}", "0IKRGC10.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC11.JIF")) >= 0, "Filename: {0}", "0IKRGC11.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IMONK00.JIF")) >= 0, "Filename: {0}", "0IMONK00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IMONK01.JIF")) >= 0, "Filename: {0}", "0IMONK01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IN8VH00.JIF")) >= 0, "Filename: {0}", "0IN8VH00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IN8VH01.JIF")) >= 0, "Filename: {0}", "0IN8VH01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ00.JIF")) >= 0, "Filename: {0}", "0INRQQ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ01.JIF")) >= 0, "Filename: {0}", "0INRQQ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ02.JIF")) >= 0, "Filename: {0}", "0INRQQ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ03.JIF")) >= 0, "Filename: {0}", "0INRQQ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ04.JIF")) >= 0, "Filename: {0}", "0INRQQ04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ05.JIF")) >= 0, "Filename: {0}", "0INRQQ05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ06.JIF")) >= 0, "Filename: {0}", "0INRQQ06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ07.JIF")) >= 0, "Filename: {0}", "0INRQQ07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ08.JIF")) >= 0, "Filename: {0}", "0INRQQ08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ09.JIF")) >= 0, "Filename: {0}", "0INRQQ09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0A.JIF")) >= 0, "Filename: {0}", "0INRQQ0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0B.JIF")) >= 0, "Filename: {0}", "0INRQQ0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0C.JIF")) >= 0, "Filename: {0}", "0INRQQ0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0D.JIF")) >= 0, "Filename: {0}", "0INRQQ0D.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0E.JIF")) >= 0, "Filename: {0}", "0INRQQ0E.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0F.JIF")) >= 0, "Filename: {0}", "0INRQQ0F.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ10.JIF")) >= 0, "Filename: {0}", "0INRQQ10.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ11.JIF")) >= 0, "Filename: {0}", "0INRQQ11.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ12.JIF")) >= 0, "Filename: {0}", "0INRQQ12.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ13.JIF")) >= 0, "Filename: {0}", "0INRQQ13.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ14.JIF")) >= 0, "Filename: {0}", "0INRQQ14.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ15.JIF")) >= 0, "Filename: {0}", "0INRQQ15.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE00.JIF")) >= 0, "Filename: {0}", "0IO7AE00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0A.JIF")) >= 0, "Filename: {0}", "0IO7AE0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0B.JIF")) >= 0, "Filename: {0}", "0IO7AE0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0C.JIF")) >= 0, "Filename: {0}", "0IO7AE0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR00.JIF")) >= 0, "Filename: {0}", "0IVGUR00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR01.JIF")) >= 0, "Filename: {0}", "0IVGUR01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK00.JIF")) >= 0, "Filename: {0}", "0J5AFK00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK01.JIF")) >= 0, "Filename: {0}", "0J5AFK01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0JAAH300.JIF")) >= 0, "Filename: {0}", "0JAAH300.JIF");
			// Four of 7JHGKT's six files are Type 3; its 00 file is Type 5 and its 05 file Type 4,
			// as the Ceph and Panoramic tests show.
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT01.TIF")) >= 0, "Filename: {0}", "7JHGKT01.TIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT02.JIF")) >= 0, "Filename: {0}", "7JHGKT02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT03.JIF")) >= 0, "Filename: {0}", "7JHGKT03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT04.JIF")) >= 0, "Filename: {0}", "7JHGKT04.JIF");

			// 106 names found and a count of 106 mean the view holds no image of any other type.
			Assert.AreEqual(106, dv.Count);
		}

		/// <summary>
		/// A filter set while a load is held before it builds its data set waits for the load and
		/// then applies, instead of querying a data set that is not there yet.
		/// </summary>
		[Test]
		public void ImageFilter_DuringALoad_WaitsForIt()
		{
			// The same one-shot hold as in Init_DuringALoad_WaitsForIt: only the first Processing
			// event sleeps for a second.
			bool holdProcessing = true;
			VxInfoEventHandler hold = delegate { if (holdProcessing) { holdProcessing = false; Thread.Sleep(1000); } };
			Bl.Processing += hold;
			try
			{
				// Starts a load that the hold above stalls for a second inside its Processing
				// event.
				Bl.Init(delegate { });
				// Called straight after Init, through the DataHandler from setup. The count is
				// read with no polling right after the finally block, so the filter has to be in
				// force on Bl.Images by the time this call returns.
				QueryData("(Type=4)");
			}
			finally
			{
				// Detached in finally so later loads on the shared instance run without the sleep.
				Bl.Processing -= hold;
			}
			// Two is the Type=4 count of ImageFilter_Type_Panoramic: the filter ended up applied
			// to the full set, not to a missing or partial one.
			Assert.AreEqual(2, Bl.Images.Count);
		}

		/// <summary>
		/// Type 4: one image each from 0IVGUR and 7JHGKT.
		/// </summary>
		[Test]
		public void ImageFilter_Type_Panoramic()
		{
			QueryData("(Type=4)");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR04.JIF")) >= 0, "Filename: {0}", "0IVGUR04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT05.TIF")) >= 0, "Filename: {0}", "7JHGKT05.TIF");

			Assert.AreEqual(2, dv.Count);
		}

		/// <summary>
		/// Type 5: one image each from 0J0060 and 7JHGKT.
		/// </summary>
		[Test]
		public void ImageFilter_Type_Ceph()
		{
			QueryData("(Type=5)");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006004.JIF")) >= 0, "Filename: {0}", "0J006004.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT00.TIF")) >= 0, "Filename: {0}", "7JHGKT00.TIF");

			Assert.AreEqual(2, dv.Count);
		}

		/// <summary>
		/// An empty PatID matches nothing, so every sample image carries a patient ID.
		/// </summary>
		[Test]
		public void ImageFilter_NoPatients()
		{
			QueryData("(PatID='')");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.AreEqual(0, dv.Count);
		}

		/// <summary>
		/// Patient 0INRQQ owns the 22 images listed below, the patient that FindPatient finds with
		/// both name strings set.
		/// </summary>
		[Test]
		public void ImageFilter_SinglePatient()
		{
			QueryData("(PatID='0INRQQ')");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ00.JIF")) >= 0, "Filename: {0}", "0INRQQ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ01.JIF")) >= 0, "Filename: {0}", "0INRQQ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ02.JIF")) >= 0, "Filename: {0}", "0INRQQ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ03.JIF")) >= 0, "Filename: {0}", "0INRQQ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ04.JIF")) >= 0, "Filename: {0}", "0INRQQ04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ05.JIF")) >= 0, "Filename: {0}", "0INRQQ05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ06.JIF")) >= 0, "Filename: {0}", "0INRQQ06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ07.JIF")) >= 0, "Filename: {0}", "0INRQQ07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ08.JIF")) >= 0, "Filename: {0}", "0INRQQ08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ09.JIF")) >= 0, "Filename: {0}", "0INRQQ09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0A.JIF")) >= 0, "Filename: {0}", "0INRQQ0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0B.JIF")) >= 0, "Filename: {0}", "0INRQQ0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0C.JIF")) >= 0, "Filename: {0}", "0INRQQ0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0D.JIF")) >= 0, "Filename: {0}", "0INRQQ0D.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0E.JIF")) >= 0, "Filename: {0}", "0INRQQ0E.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0F.JIF")) >= 0, "Filename: {0}", "0INRQQ0F.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ10.JIF")) >= 0, "Filename: {0}", "0INRQQ10.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ11.JIF")) >= 0, "Filename: {0}", "0INRQQ11.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ12.JIF")) >= 0, "Filename: {0}", "0INRQQ12.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ13.JIF")) >= 0, "Filename: {0}", "0INRQQ13.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ14.JIF")) >= 0, "Filename: {0}", "0INRQQ14.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ15.JIF")) >= 0, "Filename: {0}", "0INRQQ15.JIF");
			// Probes a name without a file ending and of a patient not in the samples; the lookup
			// must miss.
			Assert.IsFalse(dv.Find(Path.Combine(ImagePath, "7VWZYZ02")) >= 0);

			// 22 names found and a count of 22 mean the filter keeps no image of any other
			// patient.
			Assert.AreEqual(22, dv.Count);
		}

		/// <summary>
		/// IDs repeated in the OR chain change nothing, because each row is tested once against the
		/// whole expression. 0IUHRI is not among the 18 patients, so only 0J5AFK's three images
		/// pass.
		/// </summary>
		[Test]
		public void ImageFilter_FirstName()
		{
			QueryData("(PatID='0J5AFK' OR PatID='0IUHRI' OR PatID='0J5AFK' OR PatID='0IUHRI')");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK00.JIF")) >= 0, "Filename: {0}", "0J5AFK00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK01.JIF")) >= 0, "Filename: {0}", "0J5AFK01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK02.JIF")) >= 0, "Filename: {0}", "0J5AFK02.JIF");

			Assert.AreEqual(3, dv.Count);
		}

		[Test]
		public void ImageFilter_LastName()
		{
			// The two IDs returned by FindPatients_SameLastName; 0IG4G4 has 9 images and 0IKMSJ
			// has 12, giving 21.
			QueryData("(PatID='0IG4G4' OR PatID='0IKMSJ')");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G400.JIF")) >= 0, "Filename: {0}", "0IG4G400.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G401.JIF")) >= 0, "Filename: {0}", "0IG4G401.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G402.JIF")) >= 0, "Filename: {0}", "0IG4G402.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G403.JIF")) >= 0, "Filename: {0}", "0IG4G403.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G404.JIF")) >= 0, "Filename: {0}", "0IG4G404.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G405.JIF")) >= 0, "Filename: {0}", "0IG4G405.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G406.JIF")) >= 0, "Filename: {0}", "0IG4G406.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G408.JIF")) >= 0, "Filename: {0}", "0IG4G408.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G409.JIF")) >= 0, "Filename: {0}", "0IG4G409.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ00.JIF")) >= 0, "Filename: {0}", "0IKMSJ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ01.JIF")) >= 0, "Filename: {0}", "0IKMSJ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ02.JIF")) >= 0, "Filename: {0}", "0IKMSJ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ03.JIF")) >= 0, "Filename: {0}", "0IKMSJ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ04.JIF")) >= 0, "Filename: {0}", "0IKMSJ04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ05.JIF")) >= 0, "Filename: {0}", "0IKMSJ05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ06.JIF")) >= 0, "Filename: {0}", "0IKMSJ06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ07.JIF")) >= 0, "Filename: {0}", "0IKMSJ07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ08.JIF")) >= 0, "Filename: {0}", "0IKMSJ08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ09.JIF")) >= 0, "Filename: {0}", "0IKMSJ09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ0A.JIF")) >= 0, "Filename: {0}", "0IKMSJ0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ0B.JIF")) >= 0, "Filename: {0}", "0IKMSJ0B.JIF");
	
			Assert.AreEqual(21, dv.Count);
		}

		[Test]
		public void ImageFilter_FirstName_Partial()
		{
			// 0IG6K4 with 4 images, 0IHTL6 with 6 and 0IO7AE with 4 give 14; each ID appears twice
			// in the chain without doubling any row.
			QueryData("(PatID='0IG6K4' OR PatID='0IHTL6' OR PatID='0IO7AE' OR PatID='0IG6K4' OR PatID='0IHTL6' OR PatID='0IO7AE')");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K400.JIF")) >= 0, "Filename: {0}", "0IG6K400.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K401.JIF")) >= 0, "Filename: {0}", "0IG6K401.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K402.JIF")) >= 0, "Filename: {0}", "0IG6K402.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K403.JIF")) >= 0, "Filename: {0}", "0IG6K403.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL600.JIF")) >= 0, "Filename: {0}", "0IHTL600.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL601.JIF")) >= 0, "Filename: {0}", "0IHTL601.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL602.JIF")) >= 0, "Filename: {0}", "0IHTL602.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL603.JIF")) >= 0, "Filename: {0}", "0IHTL603.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL604.JIF")) >= 0, "Filename: {0}", "0IHTL604.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL605.JIF")) >= 0, "Filename: {0}", "0IHTL605.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE00.JIF")) >= 0, "Filename: {0}", "0IO7AE00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0A.JIF")) >= 0, "Filename: {0}", "0IO7AE0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0B.JIF")) >= 0, "Filename: {0}", "0IO7AE0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0C.JIF")) >= 0, "Filename: {0}", "0IO7AE0C.JIF");

			Assert.AreEqual(14, dv.Count);
		}

		[Test]
		public void ImageFilter_LastName_Partial()
		{
			// 0IKEVG with 5, 0IO7AE with 4 and 0J5AFK with 3 give 12; again the repeated terms add
			// nothing.
			QueryData("(PatID='0IKEVG' OR PatID='0IO7AE' OR PatID='0J5AFK' OR PatID='0IKEVG' OR PatID='0IO7AE' OR PatID='0J5AFK')");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG00.JIF")) >= 0, "Filename: {0}", "0IKEVG00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG01.JIF")) >= 0, "Filename: {0}", "0IKEVG01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG02.JIF")) >= 0, "Filename: {0}", "0IKEVG02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG03.JIF")) >= 0, "Filename: {0}", "0IKEVG03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG04.JIF")) >= 0, "Filename: {0}", "0IKEVG04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE00.JIF")) >= 0, "Filename: {0}", "0IO7AE00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0A.JIF")) >= 0, "Filename: {0}", "0IO7AE0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0B.JIF")) >= 0, "Filename: {0}", "0IO7AE0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0C.JIF")) >= 0, "Filename: {0}", "0IO7AE0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK00.JIF")) >= 0, "Filename: {0}", "0J5AFK00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK01.JIF")) >= 0, "Filename: {0}", "0J5AFK01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK02.JIF")) >= 0, "Filename: {0}", "0J5AFK02.JIF");

			Assert.AreEqual(12, dv.Count);
		}

		[Test]
		public void ImageFilter_SinceBeginningOfYear()
		{
			// Date bounds sit between # signs and are fixed in the string, not computed from the
			// clock. The range runs from midnight on the year's first day to one second before
			// midnight on its last, both ends included, and keeps 7 images: 3 of 0IVGUR and 4 of
			// 7JHGKT.
			QueryData("(CreationDate>=#1/1/07 00:00:00# AND CreationDate<=#12/31/07 23:59:59#)");

			DataView dv = Bl.Images;
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR17.JIF")) >= 0, "Filename: {0}", "0IVGUR17.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR18.JIF")) >= 0, "Filename: {0}", "0IVGUR18.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR19.JIF")) >= 0, "Filename: {0}", "0IVGUR19.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT00.TIF")) >= 0, "Filename: {0}", "7JHGKT00.TIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT01.TIF")) >= 0, "Filename: {0}", "7JHGKT01.TIF");
			// 7JHGKT02 and 7JHGKT05 are not among the seven, although their patient's other four
			// files are.
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT03.JIF")) >= 0, "Filename: {0}", "7JHGKT03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT04.JIF")) >= 0, "Filename: {0}", "7JHGKT04.JIF");

			// Seven names found and a count of 7 mean no other file falls in the range.
			Assert.AreEqual(7, dv.Count);
		}

		#endregion 

		#region Images

		/// <summary>
		/// Checks the Images view after the no-filter expression: all 123 sample files, each probed
		/// by its full path.
		/// </summary>
		[Test]
		public void Images()
		{
			// Applied first so this view is checked under the no-filter expression whatever ran
			// before on the shared instance.
			QueryData(" ");

			DataView dv = Bl.Images; 
			dv.Sort = "Filename";

			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ00.JIF")) >= 0, "Filename: {0}", "0IENKQ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ01.JIF")) >= 0, "Filename: {0}", "0IENKQ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ02.JIF")) >= 0, "Filename: {0}", "0IENKQ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IENKQ03.JIF")) >= 0, "Filename: {0}", "0IENKQ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML00.JIF")) >= 0, "Filename: {0}", "0IF5ML00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML01.JIF")) >= 0, "Filename: {0}", "0IF5ML01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML02.JIF")) >= 0, "Filename: {0}", "0IF5ML02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML03.JIF")) >= 0, "Filename: {0}", "0IF5ML03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML04.JIF")) >= 0, "Filename: {0}", "0IF5ML04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML05.JIF")) >= 0, "Filename: {0}", "0IF5ML05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML06.JIF")) >= 0, "Filename: {0}", "0IF5ML06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML07.JIF")) >= 0, "Filename: {0}", "0IF5ML07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML08.JIF")) >= 0, "Filename: {0}", "0IF5ML08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IF5ML09.JIF")) >= 0, "Filename: {0}", "0IF5ML09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IFPBB00.JIF")) >= 0, "Filename: {0}", "0IFPBB00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IFPBB01.JIF")) >= 0, "Filename: {0}", "0IFPBB01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G400.JIF")) >= 0, "Filename: {0}", "0IG4G400.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G401.JIF")) >= 0, "Filename: {0}", "0IG4G401.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G402.JIF")) >= 0, "Filename: {0}", "0IG4G402.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G403.JIF")) >= 0, "Filename: {0}", "0IG4G403.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G404.JIF")) >= 0, "Filename: {0}", "0IG4G404.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G405.JIF")) >= 0, "Filename: {0}", "0IG4G405.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G406.JIF")) >= 0, "Filename: {0}", "0IG4G406.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G408.JIF")) >= 0, "Filename: {0}", "0IG4G408.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG4G409.JIF")) >= 0, "Filename: {0}", "0IG4G409.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K400.JIF")) >= 0, "Filename: {0}", "0IG6K400.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K401.JIF")) >= 0, "Filename: {0}", "0IG6K401.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K402.JIF")) >= 0, "Filename: {0}", "0IG6K402.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IG6K403.JIF")) >= 0, "Filename: {0}", "0IG6K403.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL600.JIF")) >= 0, "Filename: {0}", "0IHTL600.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL601.JIF")) >= 0, "Filename: {0}", "0IHTL601.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL602.JIF")) >= 0, "Filename: {0}", "0IHTL602.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL603.JIF")) >= 0, "Filename: {0}", "0IHTL603.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL604.JIF")) >= 0, "Filename: {0}", "0IHTL604.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IHTL605.JIF")) >= 0, "Filename: {0}", "0IHTL605.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG00.JIF")) >= 0, "Filename: {0}", "0IKEVG00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG01.JIF")) >= 0, "Filename: {0}", "0IKEVG01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG02.JIF")) >= 0, "Filename: {0}", "0IKEVG02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG03.JIF")) >= 0, "Filename: {0}", "0IKEVG03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKEVG04.JIF")) >= 0, "Filename: {0}", "0IKEVG04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ00.JIF")) >= 0, "Filename: {0}", "0IKMSJ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ01.JIF")) >= 0, "Filename: {0}", "0IKMSJ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ02.JIF")) >= 0, "Filename: {0}", "0IKMSJ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ03.JIF")) >= 0, "Filename: {0}", "0IKMSJ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ04.JIF")) >= 0, "Filename: {0}", "0IKMSJ04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ05.JIF")) >= 0, "Filename: {0}", "0IKMSJ05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ06.JIF")) >= 0, "Filename: {0}", "0IKMSJ06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ07.JIF")) >= 0, "Filename: {0}", "0IKMSJ07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ08.JIF")) >= 0, "Filename: {0}", "0IKMSJ08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ09.JIF")) >= 0, "Filename: {0}", "0IKMSJ09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ0A.JIF")) >= 0, "Filename: {0}", "0IKMSJ0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKMSJ0B.JIF")) >= 0, "Filename: {0}", "0IKMSJ0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC00.JIF")) >= 0, "Filename: {0}", "0IKRGC00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC01.JIF")) >= 0, "Filename: {0}", "0IKRGC01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC02.JIF")) >= 0, "Filename: {0}", "0IKRGC02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC03.JIF")) >= 0, "Filename: {0}", "0IKRGC03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC04.JIF")) >= 0, "Filename: {0}", "0IKRGC04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC05.JIF")) >= 0, "Filename: {0}", "0IKRGC05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC06.JIF")) >= 0, "Filename: {0}", "0IKRGC06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC07.JIF")) >= 0, "Filename: {0}", "0IKRGC07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC08.JIF")) >= 0, "Filename: {0}", "0IKRGC08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC09.JIF")) >= 0, "Filename: {0}", "0IKRGC09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0A.JIF")) >= 0, "Filename: {0}", "0IKRGC0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0B.JIF")) >= 0, "Filename: {0}", "0IKRGC0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0C.JIF")) >= 0, "Filename: {0}", "0IKRGC0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0D.JIF")) >= 0, "Filename: {0}", "0IKRGC0D.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0E.JIF")) >= 0, "Filename: {0}", "0IKRGC0E.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC0F.JIF")) >= 0, "Filename: {0}", "0IKRGC0F.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC10.JIF")) >= 0, "Filename: {0}", "0IKRGC10.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IKRGC11.JIF")) >= 0, "Filename: {0}", "0IKRGC11.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IMONK00.JIF")) >= 0, "Filename: {0}", "0IMONK00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IMONK01.JIF")) >= 0, "Filename: {0}", "0IMONK01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IN8VH00.JIF")) >= 0, "Filename: {0}", "0IN8VH00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IN8VH01.JIF")) >= 0, "Filename: {0}", "0IN8VH01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ00.JIF")) >= 0, "Filename: {0}", "0INRQQ00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ01.JIF")) >= 0, "Filename: {0}", "0INRQQ01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ02.JIF")) >= 0, "Filename: {0}", "0INRQQ02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ03.JIF")) >= 0, "Filename: {0}", "0INRQQ03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ04.JIF")) >= 0, "Filename: {0}", "0INRQQ04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ05.JIF")) >= 0, "Filename: {0}", "0INRQQ05.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ06.JIF")) >= 0, "Filename: {0}", "0INRQQ06.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ07.JIF")) >= 0, "Filename: {0}", "0INRQQ07.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ08.JIF")) >= 0, "Filename: {0}", "0INRQQ08.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ09.JIF")) >= 0, "Filename: {0}", "0INRQQ09.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0A.JIF")) >= 0, "Filename: {0}", "0INRQQ0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0B.JIF")) >= 0, "Filename: {0}", "0INRQQ0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0C.JIF")) >= 0, "Filename: {0}", "0INRQQ0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0D.JIF")) >= 0, "Filename: {0}", "0INRQQ0D.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0E.JIF")) >= 0, "Filename: {0}", "0INRQQ0E.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ0F.JIF")) >= 0, "Filename: {0}", "0INRQQ0F.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ10.JIF")) >= 0, "Filename: {0}", "0INRQQ10.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ11.JIF")) >= 0, "Filename: {0}", "0INRQQ11.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ12.JIF")) >= 0, "Filename: {0}", "0INRQQ12.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ13.JIF")) >= 0, "Filename: {0}", "0INRQQ13.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ14.JIF")) >= 0, "Filename: {0}", "0INRQQ14.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0INRQQ15.JIF")) >= 0, "Filename: {0}", "0INRQQ15.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE00.JIF")) >= 0, "Filename: {0}", "0IO7AE00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0A.JIF")) >= 0, "Filename: {0}", "0IO7AE0A.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0B.JIF")) >= 0, "Filename: {0}", "0IO7AE0B.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IO7AE0C.JIF")) >= 0, "Filename: {0}", "0IO7AE0C.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR00.JIF")) >= 0, "Filename: {0}", "0IVGUR00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR01.JIF")) >= 0, "Filename: {0}", "0IVGUR01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR02.JIF")) >= 0, "Filename: {0}", "0IVGUR02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR03.JIF")) >= 0, "Filename: {0}", "0IVGUR03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR04.JIF")) >= 0, "Filename: {0}", "0IVGUR04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR17.JIF")) >= 0, "Filename: {0}", "0IVGUR17.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR18.JIF")) >= 0, "Filename: {0}", "0IVGUR18.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0IVGUR19.JIF")) >= 0, "Filename: {0}", "0IVGUR19.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006000.JIF")) >= 0, "Filename: {0}", "0J006000.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006001.JIF")) >= 0, "Filename: {0}", "0J006001.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006002.JIF")) >= 0, "Filename: {0}", "0J006002.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006003.JIF")) >= 0, "Filename: {0}", "0J006003.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J006004.JIF")) >= 0, "Filename: {0}", "0J006004.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK00.JIF")) >= 0, "Filename: {0}", "0J5AFK00.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK01.JIF")) >= 0, "Filename: {0}", "0J5AFK01.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0J5AFK02.JIF")) >= 0, "Filename: {0}", "0J5AFK02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "0JAAH300.JIF")) >= 0, "Filename: {0}", "0JAAH300.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT00.TIF")) >= 0, "Filename: {0}", "7JHGKT00.TIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT01.TIF")) >= 0, "Filename: {0}", "7JHGKT01.TIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT02.JIF")) >= 0, "Filename: {0}", "7JHGKT02.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT03.JIF")) >= 0, "Filename: {0}", "7JHGKT03.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT04.JIF")) >= 0, "Filename: {0}", "7JHGKT04.JIF");
			Assert.IsTrue(dv.Find(Path.Combine(ImagePath, "7JHGKT05.TIF")) >= 0, "Filename: {0}", "7JHGKT05.TIF");
			
			// 123, the same total as Init and ImageFilter_All.
			Assert.AreEqual(123, dv.Count);
		}

		#endregion

		#region ImageTypes

		/// <summary>
		/// The image-type view is sorted by ID, and VxImageType values are passed to Find as its
		/// keys.
		/// </summary>
		[Test]
		public void ImageTypes()
		{
			DataView dv = Bl.ImageTypes;
			dv.Sort = "ID";

			Assert.IsTrue(dv.Find(VxImageType.Ceph) >= 0);
			Assert.IsTrue(dv.Find(VxImageType.Intraoral) >= 0);
			Assert.IsTrue(dv.Find(VxImageType.Panoramic) >= 0);
			Assert.IsTrue(dv.Find(VxImageType.Unassigned_Color) >= 0);
			// The five types of the sample images (see the Type filters); no image is CBCT_3D.
			Assert.IsTrue(dv.Find(VxImageType.Unassigned_XRay) >= 0);

			// CBCT_3D is a known type but no sample image has it, and the view is expected not to
			// list it.
			Assert.IsFalse(dv.Find(VxImageType.CBCT_3D) >= 0);

			// Five, the same count Init reads, one row for each type probed above.
			Assert.AreEqual(5, dv.Count);
		}

		#endregion

		#region MaxCreationDate

		/// <summary>
		/// The newest creation time among the sample images, compared exactly, so seconds and
		/// fractions must be zero in the value the property returns.
		/// </summary>
		[Test]
		public void MaxCreationDate()
		{
			Assert.AreEqual(new DateTime(2007, 4, 25, 10, 4, 0), Bl.MaxCreationDate);
		}

		#endregion

		#region MinCreationDate

		/// <summary>
		/// The oldest creation time among the sample images, also compared exactly to the minute
		/// with nothing finer.
		/// </summary>
		[Test]
		public void MinCreationDate()
		{
			Assert.AreEqual(new DateTime(1999, 2, 10, 7, 24, 0), Bl.MinCreationDate);
		}

		#endregion
		
		#region Patients

		/// <summary>
		/// The same 18 IDs that FindPatients_All returns, read here from the patient view instead
		/// of the search.
		/// </summary>
		[Test]
		public void Patients()
		{
			DataView dv = Bl.Patients;
			// This sort is what makes each Find below search the ID column.
			dv.Sort = "ID";

			Assert.IsTrue(dv.Find("0IENKQ") >= 0);
			Assert.IsTrue(dv.Find("0IF5ML") >= 0);
			Assert.IsTrue(dv.Find("0IFPBB") >= 0);
			Assert.IsTrue(dv.Find("0IG4G4") >= 0);
			Assert.IsTrue(dv.Find("0IG6K4") >= 0);
			Assert.IsTrue(dv.Find("0IHTL6") >= 0);
			Assert.IsTrue(dv.Find("0IKEVG") >= 0);
			Assert.IsTrue(dv.Find("0IKMSJ") >= 0);
			Assert.IsTrue(dv.Find("0IKRGC") >= 0);
			Assert.IsTrue(dv.Find("0IMONK") >= 0);
			Assert.IsTrue(dv.Find("0IN8VH") >= 0);
			Assert.IsTrue(dv.Find("0INRQQ") >= 0);
			Assert.IsTrue(dv.Find("0IO7AE") >= 0);
			Assert.IsTrue(dv.Find("0IVGUR") >= 0);
			Assert.IsTrue(dv.Find("0J0060") >= 0);
			Assert.IsTrue(dv.Find("0J5AFK") >= 0);
			Assert.IsTrue(dv.Find("0JAAH3") >= 0);
			Assert.IsTrue(dv.Find("7JHGKT") >= 0);
			// A result below zero, -1, means no row has this ID.
			Assert.IsTrue(dv.Find("7VWZYZ") < 0);

			// 18 hits and a count of 18 mean the view holds exactly these patients, each once.
			Assert.AreEqual(18, dv.Count);
		}

		#endregion

		#endregion
	}
}
