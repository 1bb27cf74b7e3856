/*
 * Builds an in-memory log of X-ray images by scanning a directory for TIF and JIF files and
 * storing what each file yields in three DataTables: Patients, Images and Types. Outside design
 * mode the constructor builds the schema; Create then walks the directory and passes each parsed
 * VxImage to AddImage. AddImage updates or adds the patient row, adds the image type if it is new,
 * and adds the image row unless that file name is already present, raising the loaded events and
 * progress events as it goes. Images rows repeat the patient fields, so GetVxImage can rebuild a
 * full VxImage from one row. The Get and Find methods return filtered, sorted views or row arrays,
 * with quotes in filter values escaped for DataTable expression syntax.
 */
using System;
using System.Data;
using System.IO;

namespace VixWinLogBook
{
  public class VxImageDataSet : DataSet
  {
    private const string PATTABLE = "Patients";
    private const string IMGTABLE = "Images";
    private const string TYPETABLE = "Types";
    private const string DENTISTTABLE = "Dentists";
    private const string REL_PATIMG = "RelpatImg";
    private const string REL_DENTISTIMG = "RelDentistImg";

    public event VxImageEventHandler ImageLoaded;
    public event VxImageEventHandler PatientLoaded;
    public event VxImageEventHandler TypeLoaded;
    public event EventHandler<VxStatusEventArgs> VxStatusEventHandler;

    /// <summary>
    /// The a_imageDir argument is not read here; images are loaded only by a later call to Create.
    /// </summary>
    public VxImageDataSet(string a_imageDir)
    {
      try
      {
        this.DataSetName = "JalroTraXRayLogBook";
        this.Locale = new System.Globalization.CultureInfo("en");
        this.Namespace = "http://www.jalrotra.de/ent/ds/xraylogbook";
        // The schema is built only at run time; in design mode the data set stays without tables.
        if (!this.DesignMode)
        {
          InitDataSchema();
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    public DataView GetPatients(string Filter)
    {
      // A null filter becomes an empty string, which DataView treats as no filter, so every
      // current patient is returned.
      string myFilter = Filter;
      if (myFilter == null)
      {
        myFilter = "";
      }
      return new DataView(Tables[PATTABLE], myFilter,
        "LastName, FirstName ASC", DataViewRowState.CurrentRows);
    }


    public DataRow[] FindPatients(string Lastname, string Firstname)
    {
      string Filter = "";
      string SearchLastName = String.Format("LastName like '{0}%'", EscapeFilterValue(Lastname));
      string SearchFirstName = String.Format("FirstName like '{0}%'", EscapeFilterValue(Firstname));

      // Each part is used only when its name is non-empty. For example, "Smi" and "J" give
      // "LastName like 'Smi%' AND FirstName like 'J%'", "Smi" and "" give just the last-name part,
      // and two empty names give an empty filter that selects all patients.
      Filter = String.Format("{0}{1}{2}", Lastname != "" ? SearchLastName : "", Lastname != "" && Firstname != "" ? " AND " : "", Firstname != "" ? SearchFirstName : "");

      return Tables[PATTABLE].Select(Filter,
        "LastName, FirstName ASC", DataViewRowState.CurrentRows);
    }


    public DataView GetImages(string Filter)
    {
      string myFilter = Filter;
      if (myFilter == null)
      {
        myFilter = "";
      }
      return new DataView(Tables[IMGTABLE], myFilter,
        "CreationDate ASC", DataViewRowState.CurrentRows);
    }


    /// <summary>
    /// Rebuilds a VxImage from one Images row. Nullable columns are copied only when they are not
    /// DBNull. PatID, FileName, ChildLayout, IsPregnant and IsRealXRay are cast directly, so a
    /// DBNull in any of them throws, and the catch rethrows.
    /// </summary>
    public VxImage GetVxImage(DataRow row)
    {
      VxImage result = new VxImage();
      try
      {
        result.PatientID = (string)row["PatID"];
        result.ImageFileName = (string)row["FileName"];
        if (row["CreationDate"] != System.DBNull.Value)
        {
          result.ImageCaptureDate = (DateTime)row["CreationDate"];
        }
        // ChildLayout is read before Teeth because the VxTeeth constructor takes it as its layout
        // flag.
        result.DisplayAsChildTeeth = (bool)row["ChildLayout"];
        if (row["Teeth"] != System.DBNull.Value)
        {
          result.Teeth = new VxTeeth(0, result.DisplayAsChildTeeth);
          result.Teeth.Teeth = row["Teeth"].ToString();
        }
        if (row["Type"] != System.DBNull.Value)
        {
          result.ImageType = (VxImageType)row["Type"];
        }
        if (row["Source"] != System.DBNull.Value)
        {
          result.ImageSource = (VxImageSource)row["Source"];
        }
        if (row["Note"] != System.DBNull.Value)
        {
          result.ImageNotes = (String)row["Note"];
        }
        if (row["ExposureVoltage"] != System.DBNull.Value)
        {
          result.ExposureVoltage = (int)row["ExposureVoltage"];
        }
        if (row["ExposureCurrent"] != System.DBNull.Value)
        {
          result.ExposureCurrent = (int)row["ExposureCurrent"];
        }
        if (row["ExposureTime"] != System.DBNull.Value)
        {
          result.ExposureTime = (int)row["ExposureTime"];
        }
        if (row["ExposureDose"] != System.DBNull.Value)
        {
          result.ExposureDose = (int)row["ExposureDose"];
        }

        if (row["LastName"] != System.DBNull.Value)
        {
          result.PatientLastName = (String)row["LastName"];
        }
        if (row["FirstName"] != System.DBNull.Value)
        {
          result.PatientFirstName = (String)row["FirstName"];
        }
        if (row["BirthDate"] != System.DBNull.Value)
        {
          result.PatientBirthdate = (DateTime)row["BirthDate"];
        }
        if (row["Sex"] != System.DBNull.Value)
        {
          result.PatientGender = (PatientGender)row["Sex"];
        }
        result.PatientIsPregnant = (bool)row["IsPregnant"];
        result.IsRealXray = (bool)row["IsRealXRay"];

        if (row["DentistName"] != System.DBNull.Value)
        {
          result.DentistName = (String)row["DentistName"];
        }
      }
      catch (Exception ex)
      {
        result = null;
        throw ex;
      }
      return result;
    }

    public DataView GetImageTypes(string Filter)
    {
      string myFilter = Filter;
      if (myFilter == null)
      {
        myFilter = "";
      }
      return new DataView(Tables[TYPETABLE], myFilter, "", DataViewRowState.CurrentRows);
    }

    /// <summary>
    /// The directory must exist, or DirectoryNotFoundException is thrown. TIF files are processed
    /// first and JIF files second, with one counter running across both loops.
    /// </summary>
    public void Create(string a_imageDir)
    {
      VxImage image = null;

      try
      {
        if (Directory.Exists(a_imageDir) == false)
        {
          throw new DirectoryNotFoundException("The directory " + a_imageDir + " was not found.");
        }
        else
        {
          // The total is taken once, before loading starts, from names matching *IF, so every
          // status event reports progress against the same number.
          int total = Directory.GetFiles(a_imageDir, "*IF").Length;
          int count = 0;

          foreach (string fileName in Directory.GetFiles(a_imageDir, "*.TIF"))
          {
            try
            {
              // An unreadable file is skipped. A DllNotFoundException is not caught, so it ends
              // the whole scan.
              image = new VxImage(fileName);
            }
            catch (Exception e) when (!(e is DllNotFoundException))
            {
              // The image is reset to null so that the previous iteration's image is not added a
              // second time.
              image = null;
            }
            if (image != null)
            {
              AddImage(image);
              // The count grows for every parsed file, even when AddImage returns false for a file
              // name already in the log. For example, with 10 matching files and 2 unreadable, the
              // last event reports 8 of 10.
              count++;
              if (VxStatusEventHandler != null)
              {
                VxStatusEventHandler(this, new VxStatusEventArgs(count, total));
              }
            }
          }
          foreach (string fileName in Directory.GetFiles(a_imageDir, "*.JIF"))
          {
            try
            {
              image = new VxImage(fileName);
            }
            catch (Exception e) when (!(e is DllNotFoundException))
            {
              image = null;
            }
            if (image != null)
            {
              AddImage(image);
              count++;
              if (VxStatusEventHandler != null)
              {
                VxStatusEventHandler(this, new VxStatusEventArgs(count, total));
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Looks up an Images row by its exact file name and returns null when no row matches.
    /// Otherwise the first row is converted through the DataRow overload.
    /// </summary>
    private VxImage GetVxImage(string FileName)
    {
      string filter = String.Format("FileName='{0}'", EscapeFilterValue(FileName));
      DataRow[] restCol = Tables[IMGTABLE].Select(filter);
      if (restCol == null | restCol.Length == 0)
      {
        return null;
      }
      else
      {
        return GetVxImage(restCol[0]);
      }
    }

    private static string EscapeFilterValue(string value)
    {
      // Doubling single quotes keeps a value such as O'Neil inside its quoted literal in a filter
      // expression. A null value stays null.
      return value == null ? null : value.Replace("'", "''");
    }

    private void InitDataSchema()
    {
      // Relations are removed first because they refer to columns of the tables that are cleared
      // next.
      Relations.Clear();
      this.Clear();
      Tables.Clear();
      Tables.Add(PATTABLE); //0
      Tables.Add(IMGTABLE); //1
      Tables.Add(TYPETABLE); //2

      // AddImage fills Patients rows by position, so this column order must match the indices 0 to
      // 6 used there.
      Tables[PATTABLE].Columns.Add("ID", System.Type.GetType("System.String"));
      Tables[PATTABLE].Columns.Add("FirstName", System.Type.GetType("System.String"));
      Tables[PATTABLE].Columns.Add("LastName", System.Type.GetType("System.String"));
      Tables[PATTABLE].Columns.Add("BirthDate", System.Type.GetType("System.DateTime"));
      Tables[PATTABLE].Columns.Add("Sex", System.Type.GetType("System.Int32"));
      Tables[PATTABLE].Columns.Add("IsPregnant", System.Type.GetType("System.Boolean"));
      Tables[PATTABLE].Columns.Add("LastImageNumber", System.Type.GetType("System.Int32"));

      Tables[TYPETABLE].Columns.Add("ID", System.Type.GetType("System.Int32"));

      // AddImage fills Images rows by position, so this column order must match the indices 0 to
      // 19 used there.
      Tables[IMGTABLE].Columns.Add("PatID", System.Type.GetType("System.String"));
      Tables[IMGTABLE].Columns.Add("FileName", System.Type.GetType("System.String"));
      Tables[IMGTABLE].Columns.Add("CreationDate", System.Type.GetType("System.DateTime"));
      Tables[IMGTABLE].Columns.Add("Teeth", System.Type.GetType("System.String"));
      Tables[IMGTABLE].Columns.Add("ChildLayout", System.Type.GetType("System.Boolean"));
      Tables[IMGTABLE].Columns.Add("Type", System.Type.GetType("System.Int32"));
      Tables[IMGTABLE].Columns.Add("Source", System.Type.GetType("System.Int32"));
      Tables[IMGTABLE].Columns.Add("Note", System.Type.GetType("System.String"));
      Tables[IMGTABLE].Columns.Add("ExposureVoltage", System.Type.GetType("System.Int32"));
      Tables[IMGTABLE].Columns.Add("ExposureCurrent", System.Type.GetType("System.Int32"));
      Tables[IMGTABLE].Columns.Add("ExposureTime", System.Type.GetType("System.Int32"));
      Tables[IMGTABLE].Columns.Add("ExposureDose", System.Type.GetType("System.Int32"));
      Tables[IMGTABLE].Columns.Add("FirstName", System.Type.GetType("System.String"));
      Tables[IMGTABLE].Columns.Add("LastName", System.Type.GetType("System.String"));
      Tables[IMGTABLE].Columns.Add("BirthDate", System.Type.GetType("System.DateTime"));
      Tables[IMGTABLE].Columns.Add("Sex", System.Type.GetType("System.Int32"));
      Tables[IMGTABLE].Columns.Add("IsPregnant", System.Type.GetType("System.Boolean"));
      Tables[IMGTABLE].Columns.Add("IsRealXRay", System.Type.GetType("System.Boolean"));
      Tables[IMGTABLE].Columns.Add("DentistName", System.Type.GetType("System.String"));
      Tables[IMGTABLE].Columns.Add("LastTouched", System.Type.GetType("System.DateTime"));


      DataColumn[] keys = new DataColumn[1];
      keys[0] = Tables[IMGTABLE].Columns["FileName"];
      // FileName is the primary key, so it must be unique and non-null. AddImage checks for an
      // existing file name before adding, to avoid a constraint violation.
      Tables[IMGTABLE].PrimaryKey = keys;

      // With constraints enabled, Patients.ID must be unique, and any non-null PatID in Images
      // must match an existing patient. That is why AddImage writes the patient row before the
      // image row.
      DataRelation relPatientImages = new DataRelation(REL_PATIMG,
          Tables[PATTABLE].Columns["ID"],
          Tables[IMGTABLE].Columns["PatID"], true);

      Relations.Add(relPatientImages);
    }

    /// <summary>
    /// Returns true only when a new Images row was added. Each added or updated row is accepted at
    /// once, so every row stays in the Unchanged state.
    /// </summary>
    private bool AddImage(VxImage image)
    {
      bool result = false;
      object[] obj = null;
      string filter = "";
      DataRow[] rows = null;

      try
      {
        filter = String.Format("ID='{0}'", EscapeFilterValue(image.PatientID));
        rows = Tables[PATTABLE].Select(filter);
        if (rows == null || rows.Length == 0)
        {
          //new patient, create new record ...
          obj = new object[Tables[PATTABLE].Columns.Count];
          // The null slots that are left unset become DBNull in the new row. So empty names, a
          // MinValue birth date and a zero gender are stored as missing values.
          obj[0] = image.PatientID;
          if ((image.PatientFirstName != null) && (image.PatientFirstName.Length > 0))
          {
            obj[1] = image.PatientFirstName;
          }
          if ((image.PatientLastName != null) && (image.PatientLastName.Length > 0))
          {
            obj[2] = image.PatientLastName;
          }
          if (image.PatientBirthdate != DateTime.MinValue)
          {
            obj[3] = image.PatientBirthdate;
          }
          if (image.PatientGender != 0)
          {
            obj[4] = (int)image.PatientGender;
          }
          obj[5] = image.PatientIsPregnant;
          obj[6] = image.Number;

          Tables[PATTABLE].Rows.Add(obj).AcceptChanges();
          if (PatientLoaded != null)
          {
            // PatientLoaded is raised only when a patient is first added, not when an existing one
            // is updated.
            PatientLoaded(new VxEventArgs(image));
          }
        }
        else
        {
          // patient already exists in log ...
          DataRow row = rows[0];
          // The existing patient takes the values of the most recent image. Unlike the new-patient
          // path, these are written without the empty or MinValue checks.
          row["FirstName"] = image.PatientFirstName;
          row["LastName"] = image.PatientLastName;
          row["BirthDate"] = image.PatientBirthdate;
          row["Sex"] = (int)image.PatientGender;
          row["IsPregnant"] = image.PatientIsPregnant;
          row["LastImageNumber"] = image.Number;
          row.AcceptChanges();
        }

        // The type ID is numeric, so the filter uses the enum's integer value without quotes.
        filter = String.Format("ID={0}", (int)image.ImageType);
        rows = Tables[TYPETABLE].Select(filter);
        if (rows == null || rows.Length == 0)
        {
          Tables[TYPETABLE].Rows.Add(new object[] { image.ImageType }).AcceptChanges();
          if (TypeLoaded != null)
          {
            TypeLoaded(new VxEventArgs(image));
          }
        }
        else
        {
          rows[0].AcceptChanges();
        }

        filter = String.Format("FileName='{0}'", EscapeFilterValue(image.ImageFileName));
        rows = Tables[IMGTABLE].Select(filter);
        // A file name that is already in the log is left untouched, and the method returns false.
        if (rows == null | rows.Length == 0)
        {
          obj = new object[Tables[IMGTABLE].Columns.Count];
          obj[0] = image.PatientID;
          obj[1] = image.ImageFileName;
          if (image.ImageCaptureDate != DateTime.MinValue)
          {
            obj[2] = image.ImageCaptureDate;
          }
          // image.Teeth must be non-null here, since its Teeth string is read without a check.
          obj[3] = image.Teeth.Teeth;
          obj[4] = image.DisplayAsChildTeeth;
          obj[5] = (int)image.ImageType;
          obj[6] = (int)image.ImageSource;
          obj[7] = image.ImageNotes;
          // Exposure values of zero or below are stored as DBNull, which GetVxImage then leaves
          // unset.
          if (image.ExposureVoltage > 0)
          {
            obj[8] = image.ExposureVoltage;
          }
          if (image.ExposureCurrent > 0)
          {
            obj[9] = image.ExposureCurrent;
          }
          if (image.ExposureTime > 0)
          {
            obj[10] = image.ExposureTime;
          }
          if (image.ExposureDose > 0)
          {
            obj[11] = image.ExposureDose;
          }

          obj[12] = image.PatientFirstName;
          obj[13] = image.PatientLastName;
          if (image.PatientBirthdate != DateTime.MinValue)
          {
            obj[14] = image.PatientBirthdate;
          }
          if (image.PatientGender != 0)
          {
            obj[15] = (int)image.PatientGender;
          }
          obj[16] = image.PatientIsPregnant;
          obj[17] = image.IsRealXray;
          obj[18] = image.DentistName;
          if (image.LastTouched != DateTime.MinValue)
          {
            obj[19] = image.LastTouched;
          }

          Tables[IMGTABLE].Rows.Add(obj).AcceptChanges();
          if (ImageLoaded != null)
          {
            ImageLoaded(new VxEventArgs(image));
          }
          result = true;
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
      return result;
    }
  }
}
