/*
 * A base for video source factories that keep their enabled flag and priority ranking in a device
 * preference store. Subclasses supply Create and PriorityRanking. The helpers read a value with a
 * default and write it straight back, so the value in effect is stored after the first read.
 */
namespace Dental.Acquisition.Camera
{
    public abstract class VideoSourceFactoryBase : IVideoSourceFactory
    {
        protected const string EnabledKey = "enabled";

        protected const string PriorityRankingKey = "priority.ranking";

        protected readonly IDevicePreferences Preferences;

        protected VideoSourceFactoryBase(IDevicePreferences preferences)
        {
            Preferences = preferences;
        }

        #region IVideoSourceFactory Members

        public abstract IVideoSource Create(string deviceName, string deviceAddress);

        public virtual void CleanUp()
        {
        }

        public abstract int PriorityRanking { get; }

        #endregion

        /// <summary>
        /// The write-back stores the default on first use, so later reads return that stored value
        /// even if a caller passes a different default.
        /// </summary>
        protected bool GetEnabled(bool defaultValue)
        {
            var enabled = Preferences.GetBoolValue(EnabledKey, defaultValue);
            Preferences.SetBoolValue(EnabledKey, enabled);
            return enabled;
        }

        /// <summary>
        /// VideoSourceAuthority tries factories with lower rankings first.
        /// </summary>
        protected int GetPriorityRanking(int defaultValue)
        {
            var priorityRanking = Preferences.GetIntValue(PriorityRankingKey, defaultValue);
            Preferences.SetIntValue(PriorityRankingKey, priorityRanking);
            return priorityRanking;
        }
    }
}
