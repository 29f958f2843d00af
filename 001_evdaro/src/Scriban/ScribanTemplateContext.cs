using Scriban;

namespace evdaro.Scriban;

/// <summary>
/// Represents a Scriban template context.
/// </summary>
public class ScribanTemplateContext : TemplateContext
{
    private readonly object _parent;

    /// <summary>
    /// Gets the parent object of the scriban template context.
    /// </summary>
    public object Parent
    {
        get { return _parent; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ScribanTemplateContext"/> class.
    /// </summary>
    /// <param name="parent">The parent object.</param>
    /// <param name="keyComparer">The key comparer.</param>
    public ScribanTemplateContext(object parent, IEqualityComparer<string> keyComparer)
        : base(keyComparer)
    {
        // The parent is only kept for callers that read Parent. The key comparer goes to the base
        // context and decides how variable names are matched.
        _parent = parent;
    }
}
