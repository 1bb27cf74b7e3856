/*
 * Assembly-level attribute that records an edition name string, read later through reflection on
 * the assembly.
 */
using System;

namespace CariVu.Utilities
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class EditionAttribute : Attribute
    {
        public EditionAttribute(string editionName)
        {
            EditionName = editionName;
        }

        public string EditionName { get; }
    }
}
