using System;

// ReSharper disable CheckNamespace
namespace ScoutConfig.Annotations
{
    /// <summary>
    /// Specify what is considered to be used implicitly when marked with <see cref="MeansImplicitUseAttribute"/> or <see cref="UsedImplicitlyAttribute"/>
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Member, which is marked with <see cref="MeansImplicitUseAttribute"/> or <see cref="UsedImplicitlyAttribute"/> (or its class) should be considered used
        /// </summary>
        Default = Itself,
        /// <summary>
        /// Member, which is marked with <see cref="UsedImplicitlyAttribute"/> should be considered used
        /// </summary>
        Itself = 1,
        /// <summary>
        /// Entire type should be considered used
        /// </summary>
        Members = 2,
        /// <summary>
        /// Type members should be considered used if entire type is used
        /// </summary>
        WithMembers = Members + Itself
    }

    /// <summary>
    /// Specify what is considered to be used implicitly
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines the flags as 1 + 2 + 4 = 7. That is Access, Assign and
        /// InstantiatedWithFixedConstructorSignature, which leaves out
        /// InstantiatedNoFixedConstructorSignature (8). The values are distinct bits so they can be
        /// combined with |.
        /// </summary>
        Default = Access + Assign + InstantiatedWithFixedConstructorSignature,
        /// <summary>
        /// Only entity marked with attribute considered used
        /// </summary>
        Access = 1,
        /// <summary>
        /// Indicates implicit assignment to a member
        /// </summary>
        Assign = 2,
        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature.
        /// That means any unused constructor parameters won't be reported as such.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>
        /// Indicates implicit instantiation of a type
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }
}
