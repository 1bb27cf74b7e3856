using CariVu.Modules;
using CariVu.Services;
using Ninject;
using NUnit.Framework;

namespace CariVu.Tests
{
    [TestFixture]
    public class StaticDataModuleTests
    {
        [Test]
        public void WithoutAPatientIdThePreferencesPageGetsThePracticeLibrary()
        {
            // As the locator joins it when the command line names no patient; the listener reads
            // the bridge at the first load, before the preferences page is built.
            using (var kernel = new StandardKernel(new ViewModelModules(), new GlobalServicesModules(), new StaticDataModule()))
            {
                kernel.Get<IPatientBridgeProvider>().GetPatientBridge(new[] { "PeltaLor.exe" });

                Assert.That(kernel.Get<IBangLibProvider>(), Is.InstanceOf<BangLibProvider>());
            }
        }
    }
}
