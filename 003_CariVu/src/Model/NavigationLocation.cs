using System;

namespace CariVu.Model
{
    /// <summary>
    /// A page that a navigation service can show: its key, its XAML, and the name and icon a list
    /// of locations displays.
    /// </summary>
    public class NavigationLocation
    {
        public NavigationLocation(string sourceKey, Uri sourceUri, string localizedName, string icon)
        {
            SourceKey = sourceKey;
            SourceUri = sourceUri;
            LocalizedName = localizedName;
            Icon = icon;
        }

        public string SourceKey { get; }

        public Uri SourceUri { get; }

        public string LocalizedName { get; }

        public string Icon { get; }
    }
}
