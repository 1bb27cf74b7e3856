/*
 * Does nothing for every severity, so design-time code can log without any output, files or sinks
 * being set up.
 */
using CariVu.Logging;

namespace CariVu.Design
{
    internal class DesignLogger : IApplicationLogger
    {
        public void Fatal ( string message )
        {

        }

        public void Error ( string message )
        {

        }

        public void Warn ( string message )
        {

        }

        public void Info ( string message )
        {

        }

        public void Debug ( string message )
        {

        }
    }
}
