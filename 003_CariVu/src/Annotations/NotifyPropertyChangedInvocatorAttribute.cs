using System;

namespace CariVu.Annotations
{
    /// <summary>
    /// Marks the method that raises PropertyChanged; code analysis reads it, the build does not.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
