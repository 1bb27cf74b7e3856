/*
 * Design-time pedal service that offers three fixed serial port names. Start and Stop do nothing.
 */
using System.Collections.Generic;
using CariVu.Services;

namespace CariVu.Design
{
    public class DesignPedalService : IPedalService
    {
        public List<string> GetPedalPortNames ()
        {
            // Each call returns a new list, so callers may modify it freely.
            return new List<string> { "COM1", "COM2", "COM3" };
        }

        public void Start ()
        {

        }

        public void Stop ()
        {

        }
    }
}
