/*
 * One method takes a list of command-line argument strings and returns a bool.
 */
using System.Collections.Generic;

namespace CariVu
{
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }
}
