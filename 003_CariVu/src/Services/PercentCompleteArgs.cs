/*
 * Event data carrying a completion percentage set at construction.
 */
using System;

namespace CariVu.Services
{
    public class PercentCompleteArgs : EventArgs
    {
        public Double PercentDone;

        public PercentCompleteArgs(Double done)
        {
            PercentDone = done;
        }
    }
}
