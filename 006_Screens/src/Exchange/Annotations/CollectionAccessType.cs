using System;

namespace Screens.Exchange.Annotations;

/// <summary>
/// Specify how method uses passed collection argument
/// </summary>
[Flags]
public enum CollectionAccessType
{
    /// <summary>
    /// Method does not use the collection elements.
    /// </summary>
    None = 0,

    /// <summary>
    /// Method reads the collection elements.
    /// </summary>
    Read = 1,

    /// <summary>
    /// Method changes existing collection elements.
    /// </summary>
    ModifyExistingContent = 2,

    /// <summary>
    /// Method changes existing collection elements and may add or remove elements.
    /// </summary>
    UpdatedContent = ModifyExistingContent | 4,
}
