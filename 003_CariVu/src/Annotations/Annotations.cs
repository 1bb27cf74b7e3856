// ReSharper disable CheckNamespace

using System;

namespace CariVu.Annotations
{
    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines Access, Assign and InstantiatedWithFixedConstructorSignature, so it
        /// equals 1 | 2 | 4 = 7 and leaves out InstantiatedNoFixedConstructorSignature (8).
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }

    [Flags]
    public enum CollectionAccessType
    {
        None = 0,

        Read = 1,
        /// <summary>
        /// UpdatedContent, declared next, is this flag with bit 4 added (2 | 4 = 6), so a mask test
        /// for ModifyExistingContent also matches UpdatedContent.
        /// </summary>
        ModifyExistingContent = 2,
        // ReSharper disable once InconsistentNaming
        UpdatedContent = ModifyExistingContent | 4
    }
}
