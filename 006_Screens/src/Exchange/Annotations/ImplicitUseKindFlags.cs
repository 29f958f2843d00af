using System;

namespace Screens.Exchange.Annotations;

/// <summary>
/// Specify what is considered to be used implicitly for marked
/// type or member
/// </summary>
[Flags]
public enum ImplicitUseKindFlags
{
    /// <summary>
    /// Default combines Access, Assign and InstantiatedWithFixedConstructorSignature, value 7; it
    /// is declared before its members, which C# allows for constants.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    /// <summary>
    /// Only entity marked with attribute considered used
    /// </summary>
    Access = 1,

    /// <summary>
    /// Indicates implicit assignment to a member
    /// </summary>
    Assign = 2,

    /// <summary>
    /// Indicates implicit instantiation of a type with fixed constructor signature
    /// (i.e. attribute constructor, plus default constructor might be required)
    /// </summary>
    InstantiatedWithFixedConstructorSignature = 4,

    /// <summary>
    /// Indicates implicit instantiation of a type
    /// </summary>
    InstantiatedNoFixedConstructorSignature = 8,
}
