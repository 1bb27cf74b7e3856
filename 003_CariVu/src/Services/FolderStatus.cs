/*
 * Event data saying whether all folders are expanded and who reported it.
 */
namespace CariVu.Services
{
    public class FolderStatus
    {
        public bool AllExpanded { get; set; }
        
        public object Sender { get; set; }
    }
}
