/*
 * Event data pairing a tooth number with the text to display for it.
 */
using System;

namespace CariVu.ViewModel
{
    public class ToothChangeArgs : EventArgs
    {
        public int ToothNumber { get; set; }
        public string DisplayText { get; set; }
    }
}
