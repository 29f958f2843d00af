using System.Reflection;
using LoxSmoke.DocXml;

namespace evdaro.Scriban;

/// <summary>
/// Container class that holds information about a function in a Scriban template.
/// </summary>
public class ScribanFunctionInformation
{
    /// <summary>
    /// Gets or sets the namespace of the function.
    /// </summary>
    public string Namespace { get; set; }
    /// <summary>
    /// Gets or sets the name of the function.
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// Gets or sets the name of the return type of the function.
    /// </summary>
    public string ReturnTypeName { get; set; }
    /// <summary>
    /// Gets or sets the parameters of the function.
    /// </summary>
    public List<ScribanFunctionParameterInformation> Parameters { get; set; }
    /// <summary>
    /// Gets or sets the method info of the function.
    /// </summary>
    public MethodInfo Method { get; internal set; }
    /// <summary>
    /// Gets or sets the documentation summary of the function.
    /// </summary>
    public string DocumentationSummary { get; internal set; }

    /// <summary>
    /// Returns a string representation of the function information.
    /// </summary>
    /// <returns>A string representation of the function information.</returns>
    public override string ToString()
    {
        // Parameters must be set before this is called, because a null list makes Select throw.
        // With two parameters the result reads like "Ns.Name (int a, string b) => String".
        return $"{Namespace}.{Name} ({string.Join(", ", Parameters.Select(a => a.ToString()))}) => {ReturnTypeName}";
    }
}

/// <summary>
/// Container class thats hold information about a variable of a Scriban template
/// </summary>
public class ScribanVariableInformation
{
    /// <summary>
    /// Gets or sets the namespace of the variable of a Scriban template.
    /// </summary>
    public string Namespace { get; set; }
    /// <summary>
    /// Gets or sets the name of the variable of a Scriban template.
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// Gets or sets the type of the variable of a Scriban template.
    /// </summary>
    public string TypeName { get; set; }
    /// <summary>
    /// Gets or sets the value of the variable of a Scriban template.
    /// </summary>
    public object Value { get; internal set; }

    /// <summary>
    /// Returns a string representation of the variable information.
    /// </summary>
    /// <returns>A string representation of the variable information.</returns>
    public override string ToString()
    {
        return $"{Namespace}.{Name} => {TypeName}";
    }
}

/// <summary>
/// Container class that holds information about a function parameter in a Scriban template.
/// </summary>
public class ScribanFunctionParameterInformation
{
    /// <summary>
    /// Gets or sets the type name of the function parameter.
    /// </summary>
    public string TypeName { get; set; }
    /// <summary>
    /// Gets or sets the name of the function parameter.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Returns a string representation of the function parameter information.
    /// </summary>
    /// <returns>A string representation of the function parameter information.</returns>
    public override string ToString()
    {
        return TypeName + " " + Name;
    }
}


/// <summary>
/// Helper class for Scriban documentation.
/// </summary>
public static class ScribanDocumentationHelper
{
    /// <summary>
    /// Gets or sets the DocXmlReader instance.
    /// </summary>
    internal static DocXmlReader DocXmlReader;

    /// <summary>
    /// Loads the XML documentation from the specified file path.
    /// </summary>
    /// <param name="xmlDocumentation">The file path of the XML documentation.</param>
    public static void LoadXmlDocumentation(string xmlDocumentation)
    {
      try
        {
            // If loading fails, the exception is discarded and the reader keeps its previous
            // value, which is null if nothing was ever loaded.
            DocXmlReader = new DocXmlReader(xmlDocumentation, true);
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Gets the documentation summary for the specified method.
    /// </summary>
    /// <param name="methodInfo">The method information.</param>
    /// <returns>The documentation summary of the method.</returns>
    public static string GetDocumentationSummary(MethodInfo methodInfo)
    {

        try
        {
            // If no documentation has been loaded, DocXmlReader is null and this call throws, so
            // the method returns an empty string instead.
            var comments = DocXmlReader.GetMethodComments(methodInfo);

            // This is null when the reader finds no comments for the method, unlike the empty
            // string returned on failure.
            return comments?.Summary;
        }
        catch (Exception)
        {         
            return "";
        }
    }
}
