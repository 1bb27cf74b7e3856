using CariVu.Model;
using CariVu.Modules;
using CariVu.ViewModel;
using Ninject;
using NUnit.Framework;

namespace CariVu.Tests
{
    [TestFixture]
    public class ModulePreferencesTests
    {
        [Test]
        public void TheEditionsExcludedFeaturesReadAsOff()
        {
            // As the locator joins it with a patient id: the preferences get the edition's licence
            // provider, whose feature list excludes video and comparison.
            using (var kernel = new StandardKernel(new BangLibModule()))
            {
                var preferences = kernel.Get<IModulePreferences>();
                preferences.Modes = Modes.Video;
                preferences.UseCompareMode = true;
                preferences.SaveVideoOnExit = YesNoPromptEnum.Yes;
                preferences.DisplayToothMap = false;

                Assert.That(kernel.Get<IModulePreferences>(), Is.SameAs(preferences));
                Assert.That(preferences.Modes, Is.EqualTo(Modes.Still));
                Assert.That(preferences.UseCompareMode, Is.False);
                Assert.That(preferences.SaveVideoOnExit, Is.EqualTo(YesNoPromptEnum.No));
                Assert.That(preferences.DisplayToothMap, Is.False);
            }
        }
    }
}
