// Stand-in for the LoxSmoke.DocXml package: reads the XML documentation file of an assembly and finds a method's comments.
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace LoxSmoke.DocXml;

public class MethodComments
{
    public string Summary { get; set; }
}

/// <summary>
/// Reads a compiler-written XML documentation file (doc/members/member name="M:...").
/// </summary>
public class DocXmlReader
{
    private readonly Dictionary<string, XElement> _members;

    /// <param name="unIndentText">Every caller has the text unindented, each line break with its spaces read as one space.</param>
    public DocXmlReader(string fileName, bool unIndentText = true)
    {
        _members = XDocument.Load(fileName).Descendants("member")
            .Where(m => m.Attribute("name") != null)
            .GroupBy(m => m.Attribute("name")!.Value)
            .ToDictionary(g => g.Key, g => g.First());
    }

    /// <summary>
    /// Null when the file has no entry for the method.
    /// </summary>
    public MethodComments GetMethodComments(MethodBase methodInfo)
    {
        if (!_members.TryGetValue(GetMemberId(methodInfo), out var member)) return null;
        var summary = member.Element("summary");
        return new MethodComments { Summary = summary == null ? "" : GetText(summary) };
    }

    private static string GetText(XElement element)
    {
        // <see cref="T:A.B"/> and similar read as their last name part.
        var text = string.Concat(element.Nodes().Select(n => n is XElement e
            ? (e.Attribute("cref")?.Value.Split('(')[0].Split('.').Last() ?? e.Attribute("langword")?.Value ?? e.Value)
            : n.ToString()));
        return Regex.Replace(text.Trim(), @"\s*\n\s*", " ");
    }

    private static string GetMemberId(MethodBase method)
    {
        var name = method.IsConstructor ? "#ctor" : method.Name;
        if (method.IsGenericMethod) name += "``" + method.GetGenericArguments().Length;
        var parameters = method.GetParameters();
        var id = "M:" + GetTypeId(method.DeclaringType!) + "." + name;
        if (parameters.Length > 0)
            id += "(" + string.Join(",", parameters.Select(p => GetTypeId(p.ParameterType))) + ")";
        return id;
    }

    private static string GetTypeId(Type type)
    {
        if (type.IsByRef) return GetTypeId(type.GetElementType()!) + "@";
        if (type.IsArray) return GetTypeId(type.GetElementType()!) + "[" + new string(',', type.GetArrayRank() - 1) + "]";
        if (type.IsGenericParameter)
            return (type.DeclaringMethod != null ? "``" : "`") + type.GenericParameterPosition;
        var name = type.IsNested ? GetTypeId(type.DeclaringType!) + "." + type.Name
            : type.Namespace == null ? type.Name : type.Namespace + "." + type.Name;
        if (type.IsGenericType && !type.IsGenericTypeDefinition)
            name = Regex.Replace(name, @"`\d+$", "") + "{" + string.Join(",", type.GetGenericArguments().Select(GetTypeId)) + "}";
        return name;
    }
}
