/*
 * Exposes BangLib, module and pedal preferences alongside parameterless ReadValues and
 * CommitChanges calls.
 */
using CariVu.Model;
using CariVu.Utilities;

namespace CariVu.Services
{
    public interface IPreferencesService
    {
        IBangLibPreferences BangLibPreferences { get; }

        IModulePreferences ModulePreferences { get; }

        PedalSettings PedalSettings { get; }

        void ReadValues();

        void CommitChanges();
    }
}
