/*
 * Creates loggers inside one separate application domain that shares the current domain's base
 * directory and configuration file and probes the Lib subfolder. GetLogger loads ApplicationLogger
 * from PeltaLor.exe in that base directory, so callers get a remoting proxy. Any failure there
 * falls back to a DesignLogger.
 */
using System;
using System.IO;
using System.Reflection;
using CariVu.Design;

namespace CariVu.Logging
{
    public class ApplicationLoggerFactory
    {
        private static readonly AppDomain Ad;
        private static readonly string CodeBase;

        /// <summary>
        /// Runs once, before the first GetLogger, so every logger shares the same isolated domain.
        /// </summary>
        static ApplicationLoggerFactory()
        {
            var current = AppDomain.CurrentDomain;
            Ad = AppDomain.CreateDomain("Isolation logging Application Domain", current.Evidence, new AppDomainSetup
            {
                ApplicationBase = current.SetupInformation.ApplicationBase,
                ConfigurationFile = current.SetupInformation.ConfigurationFile,
                PrivateBinPath = "Lib",
            });

            CodeBase = Path.Combine(current.SetupInformation.ApplicationBase, "PeltaLor.exe");
        }

        public static IApplicationLogger GetLogger(Type type)
        {
            try
            {
                return Ad.CreateInstanceFromAndUnwrap(CodeBase, "CariVu.Logging.ApplicationLogger", false, BindingFlags.Default, null, new object[] {type, typeof (ApplicationLogger)}, null,
                                                      null) as IApplicationLogger;
            }
            catch (Exception)
            {
                // Any exception, such as an assembly that cannot be loaded, yields a local
                // DesignLogger instead of propagating.
                return new DesignLogger();
            }
        }
    }
}
