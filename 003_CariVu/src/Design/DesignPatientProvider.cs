/*
 * Supplies made-up patients for design time. Opening a patient by any id builds a fresh record
 * with fixed demo names, a random birth date, and an image list loaded from png files under the
 * TestData folder relative to the current directory. GetImages replicates every found file once
 * for each tooth number from 1 to 31 and wraps them in an in-memory still-image type. It sets the
 * media type and the ClearVu and flip capabilities from each file's name and path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Services;
using Dental.Acquisition.Camera;

namespace CariVu.Design
{
    internal class DesignPatientProvider : IPatientProvider
    {
        /// <summary>
        /// An in-memory still image. The same frozen bitmap serves as both preview and full image,
        /// and Exists is always true.
        /// </summary>
        private class DesignStillImage : StillImage
        {
            private readonly System.Windows.Media.Imaging.BitmapImage _image;

            public DesignStillImage ( System.Windows.Media.Imaging.BitmapImage image, AcquisitionContext context, object o, PngEncoderService pngEncoderService, SydaviaMediaType cariVu )
            {
                // Only the bitmap and the media type are kept. The context, the extra object and
                // the encoder arguments are not stored.
                _image = image;
                Type = cariVu;
            }

            public override int ToothNumber { get; set; }
            public override System.Windows.Media.ImageSource PreviewImageSource => _image;
            public override System.Windows.Media.Imaging.BitmapSource FullImageSource => _image;
            public override string CaptureDeviceName { get; set; }
            public override bool Exists => true;
            public override ImageProperties Properties { get; set; }
            public override bool SupportsClearVu { get; set; }
            public override bool SupportsHorizontalFlip { get; set; }
            public override bool SupportsFlippedView { get; set; }
            public override bool IsMirrored { get; set; }
            public override bool SupportsMirror { get; set; }
            public override double RotationAngle { get; set; }
        }

        public PatientDetails OpenPatientWithImages ( string patientId )
        {
            // Opening with images and plain opening produce the same result, because
            // GeneratePatient always loads the images.
            return OpenPatient ( patientId );
        }

        public PatientDetails OpenPatient ( string patientId )
        {
            return GeneratePatient ( patientId );
        }

        public void ClosePatient ( PatientDetails patient )
        {
        }

        /// <summary>
        /// Each call builds a new patient with a new random birth date and reloads every image, so
        /// two opens of the same id differ.
        /// </summary>
        private PatientDetails GeneratePatient ( string patientId )
        {
            PatientDetails patient = new PatientDetails ( patientId );
            DateTime start = new DateTime ( 1950, 10, 24 );
            // Next(10000) yields 0 to 9999 days. For example, 365 days moves the start to 19511024
            // in the yyyyMMdd form used below.
            start = start.AddDays ( new Random ().Next ( 10000 ) );
            patient.DateOfBirth = start.ToString ( "yyyyMMdd" );
            patient.Gender = Gender.Male;
            patient.FirstName = "Demo";
            patient.LastName = "Patient";
            // The requested id is shown as the middle name, so different demo patients can be told
            // apart in the UI.
            patient.MiddleName = patientId;
            patient.DefaultProvider = null;
            patient.DefaultReferrer = null;
            patient.SocialSecurityNumber = "<ssn>";
            patient.Images = GetImages ();

            return patient;
        }

        public IEnumerable<IStillImage> GetImages ()
        {
            var result = new List<IStillImage>();
            var directory = new DirectoryInfo ( "TestData" );
            // The pattern matches any name containing ".png" followed by anything. AllDirectories
            // includes subfolders, and a missing TestData folder throws.
            var fileList = directory.GetFiles ( "*.png*", SearchOption.AllDirectories );

            // The outer loop gives tooth numbers 1 to 31 through i + 1. With 2 files this produces
            // 62 images, each file appearing once per tooth.
            for ( int i = 0; i < 31; i++ )
            {
                foreach ( FileInfo fileInfo in fileList )
                {
                    var thum = new System.Windows.Media.Imaging.BitmapImage();
                    thum.BeginInit ();
                    thum.UriSource = new Uri ( fileInfo.FullName );
                    thum.EndInit ();
                    // Freezing makes the bitmap read-only, so WPF can use it from threads other
                    // than the one that loaded it. EndInit has already loaded it from the file.
                    thum.Freeze ();

                    var context = new AcquisitionContext { CurrentFdiToothNo = 0, DeviceName = Properties.Resources.CarivuDeviceName };

                    DesignStillImage img = new DesignStillImage ( thum, context, null, new PngEncoderService ( null ), SydaviaMediaType.CariVu )
                    {
                        AcquisitionDateTime = DateTime.Now,
                        ToothNumber = i + 1,
                        SupportsClearVu = !fileInfo.FullName.Contains ( "Captured" )
                    };

                    // A name containing "sim" overrides that: the image becomes an XRay with
                    // ClearVu on, and it gets no flip or mirror support. All other files get the
                    // flip, mirror and horizontal-flip capabilities.
                    if ( fileInfo.Name.Contains ( "sim" ) )
                    {
                        img.Type = SydaviaMediaType.XRay;
                        img.SupportsClearVu = true;
                    }
                    else
                    {
                        img.SupportsFlippedView = true;
                        img.SupportsMirror = true;
                        img.SupportsHorizontalFlip = true;
                    }

                    result.Add ( img );
                }
            }

            return result;
        }
    }
}
