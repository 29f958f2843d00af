using Scriban;

namespace evdaro.Scriban;

/// <summary>
/// A class that manage a Scriban Template
/// </summary>
public class ScribanTemplate
{
    private ScribanContext _scribanContext;

    /// <summary>
    /// Gets the scriban template object.
    /// </summary>
    public Template Template { get; }

    /// <summary>
    /// Initializes a new instance of the ScribanTemplate class.
    /// </summary>
    /// <param name="scribanContext">The Scriban context.</param>
    /// <param name="str">The template string.</param>
    public ScribanTemplate(ScribanContext scribanContext, string str)
    {
        _scribanContext = scribanContext;
        Template = Template.Parse(str);

        // When parsing fails, the messages are kept and the trial render below is skipped.
        HasErrors = Template.HasErrors;
        ErrorMessages = Template.Messages.ToString();
        if (!HasErrors)
        {
            try
            {
                // This trial render surfaces runtime errors when the template is built. Its output
                // is discarded, and any side effects of template functions happen here as well as
                // in Render.
                Template.Render(_scribanContext.TemplateContext);
            }
            catch (Exception ex)
            {
                HasErrors = true;
                ErrorMessages = ex.Message;
            }
        }
    }

    /// <summary>
    /// Exception message of building template
    /// </summary>
    public string ErrorMessages { get; set; }

    /// <summary>
    /// If true there where some exceptios building template
    /// </summary>
    public bool HasErrors { get; set; }

    /// <summary>
    /// Render the template.
    /// </summary>
    /// <returns>The rendered scribanTemplate.</returns>
    public string Render()
    {
        try
        {
            return Template.Render(_scribanContext.TemplateContext);
        }
        catch (Exception ex)
        {
            // Render errors are returned as text in the output rather than thrown.
            return $"Render Exeption: {ex.Message}";
        }
    }
}
