/*
 * Wraps one media item for a film strip with click, right-click and delete commands plus settable
 * display state; out TMedia makes the interface covariant.
 */
using System.Windows.Input;

namespace CariVu.Model.Media
{
    public interface IFilmStripMedia<out TMedia> where TMedia : IMedia
    {
        ICommand ClickCommand { get; }
        ICommand RightClickCommand { get; }
        ICommand DeleteCommand { get; }

        bool IsSelected { get; set; }
        bool FilterOn { get; set; }
        FolderState State { get; set; }
        bool CanDelete { get; set; }

        TMedia Media { get; }
    }
}
