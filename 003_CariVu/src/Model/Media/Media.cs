/*
 * Base for media items, with change-notifying date, description and path, plus abstract image
 * sources, device name, tooth number and existence check. Discard deletes nothing itself; it
 * raises Discarded with null event args and leaves any action to subscribers.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CariVu.ViewModel;

namespace CariVu.Model.Media
{
    public abstract class Media : CariVuViewModelBase, IMedia
    {
        private DateTime _acquisitionDateTime;

        private string _description;

        private string _localPath;

        public string ReferenceId { get; protected set; }

        public abstract ImageSource PreviewImageSource { get; }

        public abstract BitmapSource FullImageSource { get; }

        public SydaviaMediaType Type { get; set; }

        public AcquisitionLocation AcquisitionLocation { get; set; }

        public abstract string CaptureDeviceName { get; set; }

        public void Discard()
        {
            // Does nothing when no handler is subscribed.
            Discarded?.Invoke(this, null);
        }

        public abstract bool Exists { get; }

        public abstract int ToothNumber { get; set; }

        public event EventHandler Discarded;

        public DateTime AcquisitionDateTime
        {
            get { return _acquisitionDateTime; }
            set { Set(ref _acquisitionDateTime, value); }
        }

        public string Description
        {
            get { return _description; }
            set { Set(ref _description, value); }
        }

        public string LocalPath
        {
            get { return _localPath; }
            set { Set(ref _localPath, value); }
        }
    }
}
