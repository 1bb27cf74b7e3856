/*
 * Holds the serialisable record of one cached media item: patient, id, path, tooth number and
 * capture details. Assigning Media copies the acquisition's current values and keeps a reference
 * to it, after which Exists and Save defer to it. Save writes the media under StorageDirectory
 * with MediaId as its name and records the resulting path.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace CariVu.Model.Media
{
    public class CacheMedia
    {
        /// <summary>
        /// MediaId and LocalPath serialise as XML attributes; StorageDirectory and
        /// MarkedForDeletion are not serialised.
        /// </summary>
        [XmlAttribute]
        public string MediaId;
        private IMediaAcquisition _media;
        [XmlIgnore]
        public string StorageDirectory;

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; this one assigns no id or directory.
        /// </summary>
        public CacheMedia()
        {
        }

        public CacheMedia(string patientId, string storageLocation)
        {
            PatientId = patientId;
            StorageDirectory = storageLocation;
            // A new GUID per item gives each saved file a distinct name.
            MediaId = Guid.NewGuid().ToString();
        }

        [XmlIgnore]
        public bool MarkedForDeletion { get; private set; }

        public string PatientId { get; set; }

        public IMediaAcquisition Media
        {
            // The property is write-only, and its values are copied only at assignment; later
            // changes on the media are not copied again.
            set
            {
                _media = value;
                MediaType = _media.Type;
                AcquisitionLocation = _media.AcquisitionLocation;
                ToothNumber = _media.ToothNumber;
                AcquisitionDateTime = _media.AcquisitionDateTime;
                CaptureDeviceName = _media.CaptureDeviceName;
            }
        }

        public DateTime AcquisitionDateTime { get; set; }

        [XmlAttribute]
        public string LocalPath { get; set; }

        public int ToothNumber { get; set; }

        public bool Flipped { get; set; }

        public SydaviaMediaType MediaType { get; set; }

        public AcquisitionLocation AcquisitionLocation { get; set; }

        public string CaptureDeviceName { get; set; }

        /// <summary>
        /// With no media object, as after deserialisation, Exists checks LocalPath on disk.
        /// </summary>
        public bool Exists => _media?.Exists ?? File.Exists(LocalPath);

        public virtual void Delete()
        {
            // The file is deleted only when the path has a directory part that exists on disk;
            // otherwise the method returns without error.
            if (string.IsNullOrEmpty(LocalPath))
            {
                return;
            }
            var directory = Path.GetDirectoryName(LocalPath);
            if (string.IsNullOrEmpty(directory))
            {
                return;
            }
            if (Directory.Exists(directory))
            {
                File.Delete(LocalPath);
            }
        }

        public void MarkForDeletion()
        {
            MarkedForDeletion = true;
        }

        public void Restore()
        {
            MarkedForDeletion = false;
        }

        public void Save()
        {
            // LocalPath is taken only after the media has saved, so it holds the path that Save
            // produced.
            _media?.Save(StorageDirectory, MediaId);
            if (_media != null)
            {
                LocalPath = _media?.LocalPath;
            }
        }
    }
}
