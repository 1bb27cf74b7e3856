/*
 * Public mutable flags used as the session's history filter; changing a field raises no
 * notification.
 */
namespace CariVu.Services
{
    public class ToothHistoryFilter
    {
        public bool ShowAll;
        public bool CarivuOn;
        public bool EOPhotoOn;
        public bool PhotoOn;
        public bool XRayOn;
    }
}
