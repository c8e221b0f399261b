/*
 * Bit flags that say how, and on what, code is used implicitly; each named single option is its
 * own power of two.
 */
using System;

namespace Game.Code {
    [Flags]
    public enum ImplicitUseKindFlags {
        /// <summary>
        /// Default combines bits 1, 2 and 4, so its value is 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    public enum ImplicitUseTargetFlags {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members,
    }
}
