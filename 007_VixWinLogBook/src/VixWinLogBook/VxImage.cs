/*
 * Loads the header tags of a dental image file through a native library and exposes them as
 * checked properties. The path constructor checks that the file exists and that its name is long
 * enough, then ReadImage asks the library to parse the file as TIF and, if that fails, as JPG.
 * Each tag is then fetched by name through ReadIntTag, ReadStringTag, ReadDateTag and ReadTimeTag,
 * which pass only a tag name and so read from the header the library last loaded. Every value goes
 * through a property setter: most numeric setters replace out-of-range input with a default, and
 * string setters throw InvalidImageException when the value is too long. Some reads depend on
 * earlier ones: the soft tissue filter flag, the child teeth flag and the image source must be set
 * before the values that use them. The image number and the patient ID come from the file name,
 * not from the header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace VixWinLogBook
{
    /// <summary>
    /// Image class, referencing vic32.dll for all file i/o
    /// </summary>
    public class VxImage
    {
        private const string LIBNAME = "vic32.dll";
        /// <summary>
        /// Empty rather than null by default, so Number sees a zero-length base name and returns -1
        /// until a path is set.
        /// </summary>
        private string m_fileName = @"";
        /// <summary>
        /// Holds at most six characters, which the PatientID setter enforces.
        /// </summary>
        private string m_patID = @"";
        private string m_patLastName = @"";
        private string m_patFirstName = @"";
        /// <summary>
        /// Today's date for an object made with the simple constructor; ReadImage overwrites it,
        /// and stores DateTime.MinValue when the header date is missing, all zeros or unparsable.
        /// </summary>
        private DateTime m_patBirthdate = DateTime.Today;
        private PatientGender m_patGender;
        private bool m_patIsPregnant;
        private bool m_displayAsChildTeeth;
        private string m_dentistName = @"";
        /// <summary>
        /// Holds the capture date together with the time of day, because ReadImage merges the
        /// IMAGETIME tag into it.
        /// </summary>
        private DateTime m_imageCreationDate = DateTime.Today;
        private TimeSpan m_imageCreationTime = TimeSpan.Zero;
        private VxProjection m_projection = VxProjection.Unknown;
        private int m_exposureVoltage;
        private int m_exposureCurrent;
        private int m_exposureTime;
        private int m_exposureDose;
        private bool m_softTissueFilter;
        private int m_softTissueFilterTransition;
        private int m_softTissueFilterBone;
        private int m_softTissueFilterSoft;
        private int m_positionerType;
        private int m_laterality;
        private VxTeeth m_teeth;
        private int m_optimizerIntensity;
        private int m_optimizerDetails;
        private int m_optimizerNoise;
        private int m_despeckle_0;
        private int m_despeckle_1;
        private int m_despeckle_2;
        private bool m_spine;
        private int m_treatmentFlags1;
        private int m_treatmentFlags2;
        private int m_treatmentSpatial;
        private int m_brightness;
        private int m_contrast;
        private VxFileFormat m_fileformat;
        private VxImageType m_imageType;
        private int m_resolution;
        private int m_gamma;
        private int m_UL;
        private int m_LL;
        private bool m_rawImage;
        private int m_magnificationFactor;
        private int m_histogramDistribution;
        private string m_patOrientation = @"";
        private string m_notes = @"";
        private int m_crc;
        /// <summary>
        /// Stays Unknown until ReadImage casts the IMAGESOURCE tag; IsRealXray and the image type
        /// branch for code G both read it.
        /// </summary>
        private VxImageSource m_imageSource = VxImageSource.Unknown;
        /// <summary>
        /// Caches the last result of IsRealXray or the value given to its setter; a source missing
        /// from that getter's switch gets back whatever is stored here.
        /// </summary>
        private bool m_realXray;
        #region VIC32 Calls
        /// Return Type: int
        ///ImagePath: char*
        [DllImportAttribute("vic32.dll", EntryPoint = "readTIFHeader")]
        private static extern int ReadTIFHeader(string ImagePath);


        /// Return Type: int
        ///ImagePath: char*
        [DllImportAttribute("vic32.dll", EntryPoint = "readJPGHeader")]
        private static extern int ReadJPGHeader(string ImagePath);


        /// Return Type: int
        ///Label: char*
        ///Value: char*
        [DllImportAttribute("vic32.dll", EntryPoint = "getHeaderStringItem")]
        private static extern int GetHeaderStringItem(string Label, System.Text.StringBuilder Value);


        //Gets a header int item
        [DllImportAttribute("vic32.dll", EntryPoint = "getHeaderIntItem")]
        private static extern int GetHeaderIntItem(string Label);
        #endregion
        /// <summary>
        /// Simple constructor
        /// </summary>
        public VxImage()
        {
        }

        /// <summary>
        /// More complex constructor that reads an image at a given path
        /// </summary>
        /// <param name="a_filepath">The full pathname to the image you wish to load info for</param>
        public VxImage(string a_filepath)
        {
            // The file must exist before the native library is asked to read it; a missing path
            // throws FileNotFoundException with no message.
            if (File.Exists(a_filepath))
            {
                // The path is stored first because the name check below and ReadImage both read it
                // through ImageFileName.
                this.ImageFileName = a_filepath;
                // ReadImage takes all but the last two characters as the patient ID, and the
                // PatientID setter accepts at most six, so only a base name of exactly eight
                // characters, such as 123456AB, passes both checks; a nine-character name passes
                // here but throws in the setter.
                if (Path.GetFileNameWithoutExtension(this.ImageFileName).Length < 8)
                    throw new FileLoadException();
                // Any exception from ReadImage leaves the constructor, so no half-filled object
                // reaches the caller.
                ReadImage();
            }
            else
                throw new FileNotFoundException();
        }

        /// <summary>
        /// Reads the image header from a the path specified in the ImageFileName property
        /// </summary>
        private void ReadImage()
        {
            // Exceptions raised below, including InvalidImageException from a setter, are caught
            // only to be thrown again, so the caller gets the same exception type.
            try
            {
                // The && operator stops early, so the JPG reader runs only when the TIF reader
                // returns non-zero; a zero from either call means a header is loaded, and two
                // non-zero results mean the file is read as neither format.
                if (ReadTIFHeader(ImageFileName) != 0 && ReadJPGHeader(ImageFileName) != 0)
                    throw new InvalidImageException();
                // The ID comes only from the file name; no header tag is read for it.
                string patID = System.IO.Path.GetFileNameWithoutExtension(ImageFileName);
                // The image number sits in the last two characters of the base name, so dropping
                // them leaves the patient ID; for "123456AB" the ID is "123456" and the number
                // comes from "AB".
                PatientID = patID.Substring(0, patID.Length - 2);
                // ReadStringTag cuts each text tag to the same limit its property setter enforces,
                // so these assignments never throw for length; 31 matches both name setters.
                PatientLastName = ReadStringTag("PATLASTNAME", 31);
                PatientFirstName = ReadStringTag("PATFIRSTNAME", 31);
                // A missing, all-zero or unparsable birth date comes back as DateTime.MinValue
                // rather than as an exception.
                PatientBirthdate = ReadDateTag("PATBIRTHDATE");
                // Only one character is kept and it is upper-cased, so a value of m, M or any
                // longer value starting with m all map to Male.
                string code = ReadStringTag("PATSEX", 1).ToUpper();
                switch (code)
                {
                    case "M":
                        PatientGender = PatientGender.Male;
                        break;
                    case "F":
                        PatientGender = PatientGender.Female;
                        break;
                    default:
                        PatientGender = PatientGender.Unknown;
                        break;
                }

                // Any non-zero value counts as true; STF, CHILDTEETH, SPINE and RAWIMAGE below
                // follow the same rule.
                if (ReadIntTag("PATPREGNANCY") == 0)
                    PatientIsPregnant = false;
                else
                    PatientIsPregnant = true;

                // The limits of 3 and 64 here match the PatientOrientation and DentistName
                // setters.
                PatientOrientation = ReadStringTag("PATORIENTATION", 3);
                DentistName = ReadStringTag("DENTISTNAME", 64);
                DateTime dt = ReadDateTag("IMAGEDATE");
                TimeSpan ts = ReadTimeTag("IMAGETIME");
                // Date and time come from separate tags and are merged here, with fractions of a
                // second dropped; a missing date with time 143005 gives 14:30:05 on
                // DateTime.MinValue's day.
                ImageCaptureDate = new DateTime(dt.Year, dt.Month, dt.Day, ts.Hours, ts.Minutes, ts.Seconds);
                // The integer is cast straight to the enum, so a number with no named member is
                // kept as a bare value rather than rejected.
                this.Projection = (VxProjection)ReadIntTag("PROJECTION");
                // The exposure setters store 0 for out-of-range input: a voltage above 250, a
                // current above 150 or a time above 30000 all become 0.
                ExposureVoltage = ReadIntTag("KV");
                ExposureCurrent = ReadIntTag("MA");
                ExposureTime = ReadIntTag("MS");
                // The dose is stored as read, with no range check.
                ExposureDose = ReadIntTag("MGY");
                // The filter flag must be set before the three filter values below, because their
                // setters read it to choose between a default and zero for out-of-range input.
                if (ReadIntTag("STF") == 0)
                    SoftTissueFilter = false;
                else
                    SoftTissueFilter = true;

                // For example, a transition of 5 becomes 20 when the filter is on and 0 when it is
                // off; the bone value falls back to 25 and the soft value to 150 in the same way.
                SoftTissueFilterTransition = ReadIntTag("STFTRANSITION");
                SoftTissueFilterBone = ReadIntTag("STFBONE");
                SoftTissueFilterSoft = ReadIntTag("STFSOFT");
                // Positioner type keeps 0 to 2 and laterality keeps 0 to 3; anything else is
                // stored as 0.
                PositionerType = ReadIntTag("POSITIONERTYPE");
                Laterality = ReadIntTag("LATERALITY");
                // The child teeth flag is set first because the VxTeeth constructor below receives
                // it together with the TOOTHID value.
                if (ReadIntTag("CHILDTEETH") == 0)
                    DisplayAsChildTeeth = false;
                else
                    DisplayAsChildTeeth = true;

                Teeth = new VxTeeth(ReadIntTag("TOOTHID"), DisplayAsChildTeeth);
                // The three optimizer values keep 0 to 100 and the three despeckle values keep 0
                // to 14; anything else is stored as 0.
                OptimizerIntensity = ReadIntTag("INTENSITY");
                OptimizerDetails = ReadIntTag("DETAILS");
                OptimizerNoise = ReadIntTag("NOISE");
                Despeckle_0 = ReadIntTag("DESPECKLE_0");
                Despeckle_1 = ReadIntTag("DESPECKLE_1");
                Despeckle_2 = ReadIntTag("DESPECKLE_2");
                if (ReadIntTag("SPINE") == 0)
                    Spine = false;
                else
                    Spine = true;
                // Notes are cut to 200 characters, the limit of the ImageNotes setter.
                ImageNotes = ReadStringTag("NOTES", 200);
                // The two treatment flag values and the spatial value are stored as read.
                TreatmentFlags1 = ReadIntTag("TREATFLAGS1");
                TreatmentFlags2 = ReadIntTag("TREATFLAGS2");
                TreatmentSpatial = ReadIntTag("TREATSPATIAL");
                // Brightness outside -50 to 50 becomes 0, and contrast outside 40 to 250 becomes
                // 100.
                Brightness = ReadIntTag("BRIGHTNESS");
                Contrast = ReadIntTag("CONTRAST");

                // The code variable, read above for PATSEX, is reused here for the one-letter file
                // format code; unrecognised letters give Unknown.
                code = ReadStringTag("FILEFORMAT", 1).ToUpper();
                // T and C give plain and compressed TIF; J, K and L give the JFIF members ending
                // in 100, 75 and 50, and M, N and O give the JPG members in the same order.
                switch (code)
                {
                    case "T":
                        FileFormat = VxFileFormat.TIF;
                        break;
                    case "C":
                        FileFormat = VxFileFormat.TIFcompressed;
                        break;
                    case "J":
                        FileFormat = VxFileFormat.JFIF100;
                        break;
                    case "K":
                        FileFormat = VxFileFormat.JFIF75;
                        break;
                    case "L":
                        FileFormat = VxFileFormat.JFIF50;
                        break;
                    case "M":
                        FileFormat = VxFileFormat.JPG100;
                        break;
                    case "N":
                        FileFormat = VxFileFormat.JPG75;
                        break;
                    case "O":
                        FileFormat = VxFileFormat.JPG50;
                        break;
                    default:
                        FileFormat = VxFileFormat.Unknown;
                        break;
                }

                // Resolution, UL and LL are stored as read; gamma outside 20 to 200 becomes 100.
                Resolution = ReadIntTag("RESOLUTION");
                Gamma = ReadIntTag("GAMMA");
                UL = ReadIntTag("UL");
                LL = ReadIntTag("LL");
                if (ReadIntTag("RAWIMAGE") == 0)
                    RawImage = false;
                else
                    RawImage = true;

                // Magnification outside 40 to 200 becomes 100, and a histogram distribution
                // outside 0 to 100 also becomes 100.
                MagnificationFactor = ReadIntTag("MAGFACTOR");
                HistogramDistribution = ReadIntTag("HISTODISTR");
                // The source must be read before IMAGETYPE, because the G branch below uses it to
                // choose between CBCT_3D and a plain X-ray type.
                ImageSource = (VxImageSource)ReadIntTag("IMAGESOURCE");
                // An unknown letter, and G from any source not listed in the inner switch, give
                // Unassigned_XRay.
                code = ReadStringTag("IMAGETYPE", 1).ToUpper();
                switch (code)
                {
                    // G alone does not fix the type: the sources listed below turn it into
                    // CBCT_3D, and every other source into Unassigned_XRay.
                    case "G":
                        switch (ImageSource)
                        {
                            // This is 3D, otherwise XRAY
                            case VxImageSource.GXDP700_3D:
                            case VxImageSource.Scanora3D:
                            case VxImageSource.Scanora3DX:
                            case VxImageSource.PaneXamPlus3D:
                            case VxImageSource.Cranex3D:
                            case VxImageSource.OP3003D:
                            case VxImageSource.Idefix_OP3D_CBCT:
                            case VxImageSource.OP3DPRO_CBCT:
                                ImageType = VxImageType.CBCT_3D;
                                break;
                            default:
                                ImageType = VxImageType.Unassigned_XRay;
                                break;
                        }
                        break;
                    case "C":
                        ImageType = VxImageType.Unassigned_Color;
                        break;
                    case "I":
                        ImageType = VxImageType.Intraoral;
                        break;
                    case "P":
                        ImageType = VxImageType.Panoramic;
                        break;
                    case "H":
                        ImageType = VxImageType.Ceph;
                        break;
                    default:
                        ImageType = VxImageType.Unassigned_XRay;
                        break;
                }

                // The CRC tag is stored as an integer read from the header; nothing here compares
                // it with the file contents.
                CRC = ReadIntTag("CRC");
            }
            catch (Exception lexp)
            {
                throw lexp;
            }
        }

        #region Public Members

        /// <summary>
        /// Patient ID
        /// </summary>
        public string PatientID
        {
            get
            {
                return m_patID;
            }
            set
            {
                // Six characters is the limit for the ID taken from the file name, and a longer
                // value throws. A null value throws NullReferenceException from the Length check
                // rather than InvalidImageException, and the same holds for every string setter
                // below that checks Length.
                if (value.Length <= 6)
                    m_patID = value;
                else
                    throw new InvalidImageException(@"Patient ID cannot be larger than 6 characters.");
            }
        }

        /// <summary>
        /// Patient Last Name
        /// </summary>
        public string PatientLastName
        {
            get
            {
                return m_patLastName;
            }
            set
            {
                // Throws rather than truncating; ReadImage never reaches the throw because
                // ReadStringTag has already cut the value to 31.
                if (value.Length <= 31)
                    m_patLastName = value;
                else
                    throw new InvalidImageException(@"Patient Lastname cannot be larger than 31 characters.");

            }
        }

        /// <summary>
        /// Patient First Name
        /// </summary>
        public string PatientFirstName
        {
            get
            {
                return m_patFirstName;
            }
            set
            {
                if(value.Length <= 31)
                    m_patFirstName = value;
                else
                    throw new InvalidImageException(@"Patient Firstname cannot be larger than 31 characters.");
            }
        }

        /// <summary>
        /// Patient Birthdate
        /// </summary>
        public DateTime PatientBirthdate
        {
            get
            {
                return m_patBirthdate;
            }
            set
            {
                m_patBirthdate = value;
            }
        }

        /// <summary>
        /// True if patient is pregnant
        /// </summary>
        public bool PatientIsPregnant
        {
            get
            {
                return m_patIsPregnant;
            }
            set
            {
                m_patIsPregnant = value;
            }
        }

        /// <summary>
        /// Patient Orientation
        /// </summary>
        public string PatientOrientation
        {
            get
            {
                return m_patOrientation;
            }
            set
            {
                // Accepts up to three characters, the same length ReadImage requests for
                // PATORIENTATION.
                if(value.Length<=3)
                    m_patOrientation = value;
                else
                    throw new InvalidImageException(@"Patient Orientation cannot be larger than 3 characters.");
            }
        }

        /// <summary>
        /// Gender of the patient
        /// </summary>
        public PatientGender PatientGender
        {
            get { return m_patGender; }
            set { m_patGender = value; }
        }

        /// <summary>
        /// True if the image is set to be displayed with child teeth
        /// </summary>
        public bool DisplayAsChildTeeth
        {
            get { return m_displayAsChildTeeth; }
            set { m_displayAsChildTeeth = value; }
        }

        /// <summary>
        /// Name of the Dentist
        /// </summary>
        public string DentistName
        {
            get
            {
                return this.m_dentistName;
            }
            set
            {
                // Accepts up to 64 characters, matching the cut ReadImage applies to DENTISTNAME.
                if(value.Length<=64)
                    this.m_dentistName = value;
                else
                    throw new InvalidImageException(@"Dentist Name cannot be larger than 64 characters.");
            }
        }

        /// <summary>
        /// Image Date
        /// </summary>
        public DateTime ImageCaptureDate
        {
            get
            {
                return this.m_imageCreationDate;
            }
            set
            {
                this.m_imageCreationDate = value;
            }
        }

        /// <summary>
        /// Image Projection
        /// </summary>
        public VxProjection Projection
        {
            get
            {
                return this.m_projection;
            }
            set
            {
                this.m_projection = value;
            }
        }

        /// <summary>
        /// Exposure Voltage
        /// </summary>
        public int ExposureVoltage
        {
            get
            {
                return this.m_exposureVoltage;
            }
            set
            {
                // Out-of-range voltage is replaced by 0, the same value an object has before any
                // tag is read.
                if (value >= 0 && value <= 250)
                    this.m_exposureVoltage = value;
                else
                    this.m_exposureVoltage = 0;
            }
        }

        /// <summary>
        /// Exposure Current
        /// </summary>
        public int ExposureCurrent
        {
            get
            {
                return this.m_exposureCurrent;
            }
            set
            {
                // Current outside 0 to 150 is stored as 0.
                if(value>=0 && value<=150)
                    this.m_exposureCurrent = value;
                else
                    this.m_exposureCurrent = 0;
            }
        }

        /// <summary>
        /// Exposure Time (Milliseconds)
        /// </summary>
        public int ExposureTime
        {
            get
            {
                return this.m_exposureTime;
            }
            set
            {
                // Time outside 0 to 30000 is stored as 0.
                if(value>=0 && value<=30000)
                    this.m_exposureTime = value;
                else
                    this.m_exposureTime = 0;
            }
        }

        /// <summary>
        /// Radiation Dosage
        /// </summary>
        public int ExposureDose
        {
            get
            {
                return this.m_exposureDose;
            }
            set
            {
                this.m_exposureDose = value;
            }
        }

        /// <summary>
        /// Is soft tissue filter on?
        /// </summary>
        public bool SoftTissueFilter
        {
            get
            {
                return this.m_softTissueFilter;
            }
            set
            {
                this.m_softTissueFilter = value;
            }
        }

        /// <summary>
        /// Soft Tissue Transition
        /// </summary>
        public int SoftTissueFilterTransition
        {
            get
            {
                return this.m_softTissueFilterTransition;
            }
            set
            {
                // Zero is always accepted. For other out-of-range input the fallback depends on
                // the current SoftTissueFilter value, so setting the filter after this property
                // can leave a different stored result.
                if ((value == 0) || (value >= 10 && value <= 50))
                    this.m_softTissueFilterTransition = value;
                else
                {
                    if (SoftTissueFilter)
                        this.m_softTissueFilterTransition = 20; //Set Default to 20
                    else
                        this.m_softTissueFilterTransition = 0;
                }
            }
        }

        /// <summary>
        /// Soft Tissue Filter Bone
        /// </summary>
        public int SoftTissueFilterBone
        {
            get
            {
                return this.m_softTissueFilterBone;
            }
            set
            {
                // Accepts 0 or 10 to 70; anything else becomes 25 with the filter on and 0 with it
                // off.
                if ((value == 0) || (value >= 10 && value <= 70))
                    this.m_softTissueFilterBone = value;
                else
                {
                    if (SoftTissueFilter)
                        this.m_softTissueFilterBone = 25; //Set Default to 25
                    else
                        this.m_softTissueFilterBone = 0;
                }
            }
        }

        /// <summary>
        /// Soft Tissue Filter Soft
        /// </summary>
        public int SoftTissueFilterSoft
        {
            get
            {
                return this.m_softTissueFilterSoft;
            }
            set
            {
                // Accepts 0 or 80 to 300; for example 50 becomes 150 with the filter on and 0 with
                // it off.
                if ((value == 0) || (value >= 80 && value <= 300))
                    this.m_softTissueFilterSoft = value;
                else
                {
                    if(SoftTissueFilter)
                        this.m_softTissueFilterSoft = 150; //Set Default to 150
                    else
                        this.m_softTissueFilterSoft = 0;
                }
            }

        }

        /// <summary>
        /// Positioner Type
        /// </summary>
        public int PositionerType
        {
            get
            {
                return this.m_positionerType;
            }
            set
            {
                if(value>=0 && value <=2)
                    this.m_positionerType = value;
                else
                    this.m_positionerType = 0;
            }
        }

        /// <summary>
        /// Laterality
        /// </summary>
        public int Laterality
        {
            get
            {
                return m_laterality;
            }
            set
            {
                if (value >= 0 && value <= 3)
                {
                    m_laterality = value;
                }
                else
                    m_laterality = 0;
            }
        }

        /// <summary>
        /// Teeth
        /// </summary>
        public VxTeeth Teeth
        {
            get
            {
                return m_teeth;
            }
            set
            {
                // Stored as given; ReadImage builds it from TOOTHID and the child teeth flag.
                m_teeth = value;
            }
        }

        /// <summary>
        /// Optimizer Intensity
        /// </summary>
        public int OptimizerIntensity
        {
            get
            {
                return this.m_optimizerIntensity;
            }
            set
            {
                if(value>=0 && value <=100)
                    this.m_optimizerIntensity = value;
                else
                    this.m_optimizerIntensity = 0;
            }
        }

        /// <summary>
        /// Optimizer Details
        /// </summary>
        public int OptimizerDetails
        {
            get
            {
                return this.m_optimizerDetails;
            }
            set
            {
                if(value>=0 && value <=100)
                    this.m_optimizerDetails = value;
                else
                    m_optimizerDetails = 0;
            }
        }

        /// <summary>
        /// Optimizer Noise
        /// </summary>
        public int OptimizerNoise
        {
            get
            {
                return this.m_optimizerNoise;
            }
            set
            {
                if(value>=0 && value <=100)
                    this.m_optimizerNoise = value;
                else
                    m_optimizerNoise = 0;
            }
        }

        /// <summary>
        /// Despeckle values
        /// </summary>
        public int Despeckle_0
        {
            get
            {
                return this.m_despeckle_0;
            }
            set
            {
                // All three despeckle properties share the 0 to 14 range and store 0 for anything
                // else.
                if (value >= 0 && value <= 14)
                    this.m_despeckle_0 = value;
                else
                    m_despeckle_0 = 0;
            }
        }

        public int Despeckle_1
        {
            get
            {
                return this.m_despeckle_1;
            }
            set
            {
                if (value >= 0 && value <= 14)
                    this.m_despeckle_1 = value;
                else
                    m_despeckle_1 = 0;
            }
        }

        public int Despeckle_2
        {
            get
            {
                return this.m_despeckle_2;
            }
            set
            {
                if (value >= 0 && value <= 14)
                    this.m_despeckle_2 = value;
                else
                    m_despeckle_2 = 0;
            }
        }

        /// <summary>
        /// Spine affected view?
        /// </summary>
        public bool Spine
        {
            get { return m_spine; }
            set { m_spine = value; }
        }

        /// <summary>
        /// Free editable notes
        /// </summary>
        public string ImageNotes
        {
            get
            {
                return m_notes;
            }
            set
            {
                // Up to 200 characters, matching the length ReadImage passes to ReadStringTag for
                // NOTES.
                if(value.Length<=200)
                    this.m_notes = value;
                else
                    throw new InvalidImageException(@"Image Notes cannot be larger than 200 characters.");
            }
        }

        /// <summary>
        /// Treatment Flags 1
        /// </summary>
        public int TreatmentFlags1
        {
            get
            {
                return m_treatmentFlags1;
            }
            set
            {
                m_treatmentFlags1 = value;
            }
        }

        /// <summary>
        /// Treatment Flags 2
        /// </summary>
        public int TreatmentFlags2
        {
            get
            {
                return m_treatmentFlags2;
            }
            set
            {
                m_treatmentFlags2 = value;
            }
        }

        /// <summary>
        /// Treatment Spatial
        /// </summary>
        public int TreatmentSpatial
        {
            get
            {
                return m_treatmentSpatial;
            }
            set
            {
                m_treatmentSpatial = value;
            }
        }

        /// <summary>
        /// Brightness of the image adjustable from -50% to 50% +/-
        /// </summary>
        public int Brightness
        {
            get
            {
                return this.m_brightness;
            }
            set
            {
                // Out-of-range values are reset rather than moved to the nearest bound, so 60 is
                // stored as 0, not 50.
                if(value>=-50 && value <=50)
                    this.m_brightness=value;
                else
                    m_brightness = 0;
            }
        }

        /// <summary>
        /// Contrast of the image ranges from 40% to 250% +/-
        /// </summary>
        public int Contrast
        {
            get
            {
                return this.m_contrast;
            }
            set
            {
                // Out-of-range contrast becomes 100 rather than the nearest bound, so 300 is
                // stored as 100.
                if(value>=40 && value <=250)
                    this.m_contrast=value;
                else
                    m_contrast = 100;
            }
        }

        /// <summary>
        /// Image Type
        /// </summary>
        public VxImageType ImageType
        {
            get 
            { 
                return m_imageType; 
            }
            set { m_imageType = value; }
        }

        /// <summary>
        /// Tif or Jpg?
        /// </summary>
        public VxFileFormat FileFormat
        {
            get
            {
                return this.m_fileformat;
            }
            set
            {
                this.m_fileformat = value;
            }
        }

        /// <summary>
        /// Resolution of the image
        /// </summary>
        public int Resolution
        {
            get
            {
                return this.m_resolution;
            }
            set
            {
                this.m_resolution = value;
            }
        }

        /// <summary>
        /// Gamma of the image
        /// </summary>
        public int Gamma
        {
            get
            {
                return this.m_gamma;
            }
            set
            {
                // Gamma outside 20 to 200 is reset to 100, so 10 is stored as 100, not 20.
                if(value>=20 && value<=200)
                    this.m_gamma = value;
                else
                    m_gamma = 100; //Default gamma
            }
        }

        /// <summary>
        /// Upper limit of histogram
        /// </summary>
        public int UL
        {
            get
            {
                return this.m_UL;
            }
            set
            {
                this.m_UL = value;
            }
        }

        /// <summary>
        /// Lower limit of histogram
        /// </summary>
        public int LL
        {
            get
            {
                return this.m_LL;
            }
            set
            {
                this.m_LL = value;
            }
        }

        /// <summary>
        /// True if Raw Image
        /// </summary>
        public bool RawImage
        {
            get
            {
                return this.m_rawImage;
            }
            set
            {
                this.m_rawImage = value;
            }
        }

        /// <summary>
        /// Magnification factor
        /// </summary>
        public int MagnificationFactor
        {
            get
            {
                return this.m_magnificationFactor;
            }
            set
            {
                // Magnification outside 40 to 200 is reset to 100.
                if(value>=40 && value <=200)
                    this.m_magnificationFactor = value;
                else
                    m_magnificationFactor = 100;
            }
        }

        /// <summary>
        /// Histogram distributions
        /// </summary>
        public int HistogramDistribution
        {
            get
            {
                return this.m_histogramDistribution;
            }
            set
            {
                // The fallback is 100, the top of the accepted range, so -1 is stored as 100.
                if (value >= 0 && value <= 100)
                    this.m_histogramDistribution = value;
                else
                    m_histogramDistribution = 100;
            }
        }

        /// <summary>
        /// Image Source... please see VxImageSource Enumeration for a full list
        /// </summary>
        public VxImageSource ImageSource
        {
            get
            {
                return m_imageSource;
            }
            set { m_imageSource = value; }
        }

        /// <summary>
        /// CRC Integrity Check
        /// </summary>
        public int CRC
        {
            get
            {
                return m_crc;
            }
            set { m_crc = value; }
        }

        /// <summary>
        /// Calculates the image number from image filename, image id is last 2 characters
        /// in image filename before extension, read as base 36 (0-1295)
        /// </summary>
        public int Number
        {
            get
            {
                // A null path gives -1; the default empty path reaches the length check below and
                // also gives -1.
                if (this.ImageFileName == null)
                    return (-1);
                string saveNoExtn = Path.GetFileNameWithoutExtension(this.ImageFileName);
                // Two characters are needed for the two-digit number; a shorter base name gives
                // -1.
                if (saveNoExtn.Length < 2)
                    return (-1);

                // The last two characters of the base name are read as two base-36 digits, high
                // digit first.
                char[] imgID = saveNoExtn.ToCharArray(saveNoExtn.Length - 2, 2);
                int r = @"0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(imgID[0]);
                int c = @"0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(imgID[1]);
                // For example 1A gives 1 * 36 + 10 = 46, and ZZ gives 35 * 36 + 35 = 1295; the
                // lookup string holds only digits and upper-case letters.
                return (r * 36 + c);
            }
        }

        /// <summary>
        /// Full path filename
        /// </summary>
        public string ImageFileName
        {
            get
            {
                return m_fileName;
            }
            set { m_fileName = value; }
        }

        /// <summary>
        /// True if the X-ray hardware produced the exposure
        /// </summary>
        public bool IsRealXray
        {
            get
            {
                // Sources in the first group give false and those in the second group give true;
                // any other value leaves m_realXray unchanged, so the getter returns the last
                // stored result.
                switch (this.ImageSource)
                {
                    case VxImageSource.Unknown:
                    case VxImageSource.CaldavoCamera:
                    case VxImageSource.Twain:
                    case VxImageSource.DiagnoCam:
                        m_realXray = false;
                        break;
                    case VxImageSource.Visualix_CCDS2:
                    case VxImageSource.Visualix_CCDS3:
                    case VxImageSource.Visualix_CCDSL3:
                    case VxImageSource.Visualix_CCDS3b:
                    case VxImageSource.Visualix_CCDSL3b:
                    case VxImageSource.Visualix_CCDL3_HDI:
                    case VxImageSource.Visualix_CCDLL3_HDI:
                    case VxImageSource.Visualix_CCDL3b_HDI:
                    case VxImageSource.Visualix_CCDLL3b_HDI:
                    case VxImageSource.Visualix_CCDH3_HDI:
                    case VxImageSource.Visualix_CCDHL3_HDI:
                    case VxImageSource.Visualix_CCDH3b_HDI:
                    case VxImageSource.Visualix_CCDHL3b_HDI:
                    case VxImageSource.Visualix_NoSensor:
                    case VxImageSource.Visualix_FG:
                    case VxImageSource.Orthoralix_DPI:
                    case VxImageSource.Orthoralix_DDE:
                    case VxImageSource.Orthoralix_DDE_2_Tiles:
                    case VxImageSource.Orthoralix_DDE_3_Tiles:
                    case VxImageSource.Denoptix:
                    case VxImageSource.Denoptix_Intraoral_0:
                    case VxImageSource.Denoptix_Intraoral_1:
                    case VxImageSource.Denoptix_Intraoral_2:
                    case VxImageSource.Denoptix_Intraoral_3:
                    case VxImageSource.Denoptix_Intraoral_4:
                    case VxImageSource.Denopix_Pano:
                    case VxImageSource.Denoptix_Ceph_178x238:
                    case VxImageSource.Denoptix_Ceph_8x10:
                    case VxImageSource.Denoptix_Intraoral:
                    case VxImageSource.Denoptix_Ceph:
                    case VxImageSource.Visualix_eHD:
                    case VxImageSource.DenoptixQS:
                    case VxImageSource.DenoptixQS_Intraoral:
                    case VxImageSource.DenoptixQS_Pan:
                    case VxImageSource.DenoptixQS_Ceph:
                    case VxImageSource.DigeXam:
                    case VxImageSource.ScaneXam:
                    case VxImageSource.GXS700:
                    case VxImageSource.GXPS500:
                    case VxImageSource.GXDP300:
                    case VxImageSource.GXDP700:
                    case VxImageSource.GXDP700_3D:
                    case VxImageSource.GXDP700_SCOUT:
                    case VxImageSource.ZENRORA_EXPRESS:
                    case VxImageSource.Scanora3D:
                    case VxImageSource.OP300:
                    case VxImageSource.OP3003D:
                    case VxImageSource.OP300Scout:
                    case VxImageSource.Cranex3D:
                    case VxImageSource.PaneXamPlus:
                    case VxImageSource.PaneXamPlus3D:
                    case VxImageSource.Optime:
                    case VxImageSource.OP200_OPCC:
                    case VxImageSource.TAU_Snapshot_Small:
                    case VxImageSource.TAU_Snapshot_Large:
                    case VxImageSource.Novus:
                    case VxImageSource.OptimePlus:
                    case VxImageSource.Lips:
                    case VxImageSource.TAU_Toto_Small:
                    case VxImageSource.TAU_Toto_Large:
                    case VxImageSource.Scanora3DX:
                    case VxImageSource.PSPIX:
                    case VxImageSource.OP30:
                    case VxImageSource.PaneXam:
                    case VxImageSource.Proeloe_Generic:
                    case VxImageSource.OP2D:
                    case VxImageSource.OC200_OPCC:
                    case VxImageSource.CranexD_OPCC:
                    case VxImageSource.CranexD_Ceph_OPCC:
                    case VxImageSource.Sigma_Small:
                    case VxImageSource.Sigma_Large:
                    case VxImageSource.SigmaM_Small:
                    case VxImageSource.SigmaM_Large:
                    case VxImageSource.OP100:
                    case VxImageSource.OC100:
                    case VxImageSource.OP200:
                    case VxImageSource.OC200:
                    case VxImageSource.CranexD:
                    case VxImageSource.CranexD_Ceph:
                    case VxImageSource.Express_Origo:
                    case VxImageSource.ScaneXam_One:
                    case VxImageSource.ScaneXam_Plus:
                    case VxImageSource.Optime_CR55_UV:
                    case VxImageSource.Optime_CR55_PSPIX:
                    case VxImageSource.Idefix_Proto:
                    case VxImageSource.Optime_Lips_Compass10_JALROTRA:
                    case VxImageSource.Optime_Lips_Compass10_SDX:
                    case VxImageSource.Idefix_OP3D:
                    case VxImageSource.Idefix_OP3D_CBCT:
                    case VxImageSource.OP3DPRO:
                    case VxImageSource.OP3DPRO_CBCT:
                    case VxImageSource.Optime_CR55_ScaneXam_UV:
                    case VxImageSource.FSErgo:
                    case VxImageSource.IXS_HS_Small:
                    case VxImageSource.IXS_HS_Large:
                    case VxImageSource.Titanium:
                        // Every source in this group counts as real X-ray, including the sources
                        // the image type switch maps to CBCT_3D.
                        m_realXray = true;
                        break;
                }

                return m_realXray;
            }
            set
            {
                // A value set here lasts only until a get finds a listed source, which overwrites
                // it.
                m_realXray = value;
            }
        }

        /// <summary>
        /// Last time file was touched
        /// </summary>
        public DateTime LastTouched
        {
            get
            {
                // Reads the file system on each call and returns the last access time, not the
                // write time; it needs ImageFileName to be set.
                return new FileInfo(this.ImageFileName).LastAccessTime;
            }
        }

        #endregion
        #region Private Members

        //Reads an integer tag
        private int ReadIntTag(string TagName)
        {
            // Passes the tag name to the native library and returns its integer unchanged; the
            // value comes from the header loaded by the last successful read call.
            return GetHeaderIntItem(TagName);
        }

        //Reads a string tag
        private string ReadStringTag(string TagName, int MaxLen)
        {
            // The native call fills a buffer with room for 1024 characters and returns a count,
            // which this method treats as the string length.
            StringBuilder result = new StringBuilder(1024);
            int x = GetHeaderStringItem(TagName, result);
            // Longer values are cut to MaxLen; for PATSEX with MaxLen 1, a returned length of 4
            // removes 3 characters and keeps the first one.
            if (x > MaxLen)
                result.Remove(MaxLen, x - MaxLen);
            return result.ToString();
        }

        //Reads a date tag from header
        private DateTime ReadDateTag(string TagName)
        {
            // DateTime.MinValue is returned when the tag is missing or empty, all zeros, or not a
            // valid date.
            DateTime dt = DateTime.MinValue;
            StringBuilder result = new StringBuilder(1024);
            int x = GetHeaderStringItem(TagName, result);
            if (x > 0)
            {
                // Only the first eight characters are parsed, as a yyyyMMdd string.
                if (x > 8)
                    result = result.Remove(8, result.Length - 8);
                // An all-zero date is treated as no date rather than as a parse error.
                if (result.ToString() == @"00000000")
                    dt = DateTime.MinValue; //Return MinValue as a valid DateTime
                else
                {
                    // A newly constructed DateTimeFormatInfo holds culture-independent format
                    // data, so parsing does not depend on the current culture.
                    System.IFormatProvider dinfo = new System.Globalization.DateTimeFormatInfo();
                    try
                    {
                        // With an exact format, only a complete eight-digit year, month and day
                        // string parses; anything else goes to the catch.
                        dt = DateTime.ParseExact(result.ToString(), @"yyyyMMdd", dinfo, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    }
                    catch
                    {
                        dt = DateTime.MinValue;
                    }
                }
            }
            return dt;
        }

        //Reads a time tag from header
        private TimeSpan ReadTimeTag(string TagName)
        {
            // TimeSpan.Zero is returned for a missing, empty, all-zero or unparsable time.
            TimeSpan ts = TimeSpan.Zero;
            StringBuilder result = new StringBuilder(1024);
            int x = GetHeaderStringItem(TagName, result);
            if (x > 0)
            {
                // Keeps the first six characters, read as HHmmss.
                if (x > 6)
                    result = result.Remove(6, result.Length - 6);
                if (result.ToString() == @"000000")
                    ts = TimeSpan.Zero;
                else
                {
                    System.IFormatProvider dinfo = new System.Globalization.DateTimeFormatInfo();
                    try
                    {
                        // With NoCurrentDateDefault the parsed time falls on DateTime.MinValue's
                        // day, so subtracting MinValue leaves only the time of day; 143005 gives
                        // 14 hours, 30 minutes and 5 seconds.
                        ts = DateTime.ParseExact(result.ToString(), @"HHmmss", dinfo, System.Globalization.DateTimeStyles.NoCurrentDateDefault).Subtract(DateTime.MinValue);
                    }
                    catch
                    {
                        ts = TimeSpan.Zero;
                    }
                }
            }
            return ts;
        }
        #endregion
    }
}
