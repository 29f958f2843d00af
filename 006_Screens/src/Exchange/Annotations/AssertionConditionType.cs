namespace Screens.Exchange.Annotations;

/// <summary>
/// Condition that an assertion method checks on its argument.
/// </summary>
public enum AssertionConditionType
{
    /// <summary>
    /// The argument must be true.
    /// </summary>
    IS_TRUE = 0,

    /// <summary>
    /// The argument must be false.
    /// </summary>
    IS_FALSE = 1,

    /// <summary>
    /// The argument must be null.
    /// </summary>
    IS_NULL = 2,

    /// <summary>
    /// The argument must not be null.
    /// </summary>
    IS_NOT_NULL = 3,
}
