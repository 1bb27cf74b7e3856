/*
 * Forwards log messages at five levels to a Log object loaded by path from the lib2 folder under
 * the domain's base directory, built with the logging type and a boundary type. As a
 * MarshalByRefObject it is reached through a remoting proxy from other application domains. The
 * null lease from InitializeLifetimeService keeps it alive until the finalizer disconnects it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using CariVu.Design;

namespace CariVu.Logging
{
    public class ApplicationLogger : MarshalByRefObject, IApplicationLogger
    {
        /// <summary>
        /// Calls on this field are bound at runtime, so a level the loaded Log type lacks fails
        /// only when that level is first called.
        /// </summary>
        private readonly dynamic _logger;

        public ApplicationLogger(Type type, Type boundary)
        {
            var dom = AppDomain.CurrentDomain;

            _logger = dom.CreateInstanceFromAndUnwrap(Path.Combine(dom.BaseDirectory, "lib2", "CariVu.BangLibCompatibilityRuntime.dll"),
                                                      "CariVu.BangLibCompatibilityRuntime.Log", false, BindingFlags.Default, null, new object[] {type, boundary}, null, null);
        }

        public void Fatal(string message)
        {
            _logger.Fatal(message);
        }

        public void Error(string message)
        {
            _logger.Error(message);
        }


        public void Warn(string message)
        {
            _logger.Warn(message);
        }

        public void Info(string message)
        {
            _logger.Info(message);
        }

        public void Debug(string message)
        {
            _logger.Debug(message);
        }

        ~ApplicationLogger()
        {
            RemotingServices.Disconnect(this);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
