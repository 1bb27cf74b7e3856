using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CariVu.Extensions;
using CariVu.Model.Media;

namespace CariVu.Model
{
    /// <summary>
    /// The media staged for one patient in one session, kept as {SessionId}.xml in the staging
    /// folder so that a crash recovery can read it back. Media marked for deletion are left out
    /// of the file, so a save after a removal keeps them from being committed after a recovery.
    /// </summary>
    public class SessionCache
    {
        private string _storagePath;

        public string PatientId { get; set; }

        public string SessionId { get; set; } = Guid.NewGuid().ToString();

        [XmlIgnore]
        public List<CacheMedia> SessionMedia { get; } = new List<CacheMedia>();

        [XmlArray("SessionMedia")]
        public CacheMedia[] SavedMedia
        {
            get => SessionMedia.Where(media => !media.MarkedForDeletion).ToArray();
            set => SessionMedia.AddRange(value);
        }

        private string SessionFile => Path.Combine(_storagePath, SessionId + ".xml");

        public void SetStoragePath(string storagePath)
        {
            _storagePath = storagePath;
        }

        public void Add(CacheMedia media)
        {
            SessionMedia.Add(media);
        }

        public void Save()
        {
            Directory.CreateDirectory(_storagePath);
            this.SerializeToFile(SessionFile);
        }

        /// <summary>
        /// False when the file is not a session this class wrote.
        /// </summary>
        public bool TryOpenSession(string file, out SessionCache session)
        {
            try
            {
                session = ObjectToXmlExtensions.DeserializeFromFile<SessionCache>(file);
            }
            catch (InvalidOperationException)
            {
                session = null;
                return false;
            }

            if (string.IsNullOrEmpty(session.PatientId))
            {
                session = null;
                return false;
            }

            session.SetStoragePath(Path.GetDirectoryName(file));
            foreach (var media in session.SessionMedia)
            {
                media.StorageDirectory = session._storagePath;
            }

            return true;
        }

        /// <summary>
        /// Deletes the session file only; its media stay on disk.
        /// </summary>
        public void DeleteSession()
        {
            File.Delete(SessionFile);
        }

        /// <summary>
        /// After a commit: deletes every staged media file of the session, then the session file.
        /// </summary>
        public void CleanUp()
        {
            foreach (var media in SessionMedia)
            {
                media.Delete();
            }

            DeleteSession();
        }
    }
}
