/*
 * Supplies design-time preferences with guidance, the tooth map and compare mode switched on. Two
 * sample custom series of three teeth each are added at construction. Module preferences and pedal
 * settings are created lazily on first access and then reused. ReadValues and CommitChanges do
 * nothing, so changes last only for this instance.
 */
using CariVu.Model;
using CariVu.Model.Series;
using CariVu.Services;

namespace CariVu.Design
{
    internal class DesignPreferencesService : IPreferencesService
    {
        /// <summary>
        /// Fixed shared-library preferences with every switch off and the en-US culture.
        /// </summary>
        private class DesignBangLibPreferences : IBangLibPreferences
        {
            public bool UseFDINotation => false;
            public bool FlippedView => false;
            public bool ClearVu => false;
            public bool UseClassicClearVuMode => false;
            public string Culture => "en-US";
            public string VideoImportFolder => null;
            public bool SavePngWithoutAlphaChannel => false;
        }

        private PedalSettings _pedalSettings;
        private ModulePreferences _preferences;

        public DesignPreferencesService ()
        {
            CustomSeries series1 = new CustomSeries ( "test1", "" );
            series1.AdultTeeth.Add ( new ToothRange ( 18 ) );
            series1.AdultTeeth.Add ( new ToothRange ( 17 ) );
            series1.AdultTeeth.Add ( new ToothRange ( 16 ) );

            CustomSeries series2 = new CustomSeries ( "test2", "" );
            series2.AdultTeeth.Add ( new ToothRange ( 48 ) );
            series2.AdultTeeth.Add ( new ToothRange ( 47 ) );
            series2.AdultTeeth.Add ( new ToothRange ( 46 ) );

            // These reads go through the lazy ModulePreferences getter, which creates _preferences
            // on the first call. The later Add then targets that same stored instance.
            ModulePreferences.CustomSeries.Add ( series1 );
            ModulePreferences.CustomSeries.Add ( series2 );
        }

        /// <summary>
        /// Returns a new object on every access. Its values are constant, so callers cannot tell
        /// the difference.
        /// </summary>
        public IBangLibPreferences BangLibPreferences => new DesignBangLibPreferences ();
        public IModulePreferences ModulePreferences => _preferences ?? (_preferences = new ModulePreferences { ShowGuidance = true, ShowGuidanceSensitivity = true, DisplayToothMap = true, UseCompareMode = true });
        public PedalSettings PedalSettings => _pedalSettings ?? ( _pedalSettings = new PedalSettings () );

        public void ReadValues ()
        {

        }

        public void CommitChanges ()
        {

        }
    }
}
