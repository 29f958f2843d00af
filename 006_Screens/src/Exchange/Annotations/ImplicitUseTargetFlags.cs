using System;

namespace Screens.Exchange.Annotations;

/// <summary>
/// Specify what is considered to be used implicitly when marked
/// with <see cref="MeansImplicitUseAttribute" /> or <see cref="UsedImplicitlyAttribute" />
/// </summary>
[Flags]
public enum ImplicitUseTargetFlags
{
    /// <summary>
    /// Default equals Itself, value 1, so only the marked entity counts as used unless other flags
    /// are added.
    /// </summary>
    Default = Itself,
    Itself = 1,

    /// <summary>
    /// Members of entity marked with attribute are considered used
    /// </summary>
    Members = 2,

    /// <summary>
    /// Inherited entities are considered used
    /// </summary>
    WithInheritors = 4,

    /// <summary>
    /// Entity marked with attribute and all its members considered used
    /// </summary>
    WithMembers = Itself | Members
}
