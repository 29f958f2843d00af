/*
 * Defines the common shape of a data source: a settings object, a latest result, and Start/Stop,
 * with Restart running Stop then Start. It also offers helpers that turn JSON or XML text into
 * nested ExpandoObjects, lists and plain values, stored in the result's Value for dynamic
 * navigation. JSON is converted recursively by token type. XML elements become expandos whose keys
 * come from attributes and child elements.
 */
using System.Collections;
using System.Dynamic;
using System.Xml.Linq;
using evdaro.Extensions;
using evdaro.Wpf;
using Newtonsoft.Json.Linq;

namespace ScreensInternals.Sources;

public abstract class SourceBase : NotifyPropertyChanged
{
    public abstract SourceBaseSettings BaseSettings { get; }

    public abstract SourceBaseData ResultBase { get; }

    public abstract void Start();

    public abstract void Stop();

    public virtual void Restart()
    {
        Stop();
        Start();
    }

    /// <summary>
    /// Any parse exception from JToken.Parse reaches the caller, and Value is only replaced when
    /// parsing succeeds.
    /// </summary>
    protected void ParseJson(SourceBaseData result, string fileContent)
    {
        var token = JToken.Parse(fileContent);
        result.Value = ConvertJTokenToObject(token);
    }

    /// <summary>
    /// Arrays become List&lt;object&gt; and objects become ExpandoObject keyed by member name, both
    /// converted recursively. Scalars map to CLR types, while token types not listed here, such as
    /// null, are returned as the JToken itself.
    /// </summary>
    private object ConvertJTokenToObject(JToken token)
    {
        if (token.Type == JTokenType.Array)
        {
            var list = new List<object>();
            foreach (JToken item in token)
                list.Add(ConvertJTokenToObject(item));
            return list;
        }

        if (token.Type == JTokenType.Object)
        {
            var expando = new ExpandoObject();
            var expandoDict = expando as IDictionary<string, object>;
            foreach (JToken property in token)
                if (property.Type == JTokenType.Array)
                {
                    var array = property as JArray;
                    expandoDict[array.Path] = ConvertJTokenToObject(array);
                }
                else if (property.Type == JTokenType.Property)
                {
                    var prop = property as JProperty;
                    expandoDict[prop.Name] = ConvertJTokenToObject(prop.Value);
                }
            return expando;
        }

        if (token.Type == JTokenType.String)
            return (string)token;
        // Integers within the int range are cast to int; larger ones keep their parsed value.
        if (token.Type == JTokenType.Integer)
        {
            var integerValue = ((JValue)token).Value;
            return integerValue is long number && number >= int.MinValue && number <= int.MaxValue ? (int)number : integerValue;
        }
        // Floats are narrowed to single precision.
        if (token.Type == JTokenType.Float)
            return (float)token;
        if (token.Type == JTokenType.Boolean)
            return (bool)token;
        if (token.Type == JTokenType.TimeSpan)
            return (TimeSpan)token;
        if (token.Type == JTokenType.Date)
            return (DateTime)token;

        return token;
    }

    /// <summary>
    /// The root element's own name is not kept; only its attributes and children appear in Value.
    /// </summary>
    protected void ParseXml(FileSourceResponse result, string fileContent)
    {
        var document = XDocument.Parse(fileContent);
        result.Value = GetDynamic(document.Root);
    }

    /// <summary>
    /// Attributes become string entries. When every child shares one name, that name maps to a
    /// list: strings if all children are bare leaves, otherwise expandos, so
    /// &lt;r&gt;&lt;i&gt;a&lt;/i&gt;&lt;i&gt;b&lt;/i&gt;&lt;/r&gt; gives {i: ["a","b"]}. A single
    /// child also takes this path, so &lt;r&gt;&lt;x&gt;1&lt;/x&gt;&lt;/r&gt; gives {x: ["1"]}.
    /// </summary>
    protected object GetDynamic(XElement parentElement)
    {
        dynamic parentObject = new ExpandoObject();
        IDictionary<string, object> parentDictionary = parentObject;

        foreach (var attribute in parentElement.Attributes())
            parentDictionary[attribute.Name.LocalName] = attribute.Value;

        var children = parentElement.Elements().ToList();
        if (children.Count() > 0)
            if (children.Select(x => x.Name).Distinct().Count() == 1)
            {
                if (children.All(child => !child.HasElements && !child.HasAttributes))
                {
                    parentDictionary[children.First().Name.LocalName] = children.Select(child => child.Value).ToList();
                }
                else
                {
                    var valuesList = new List<ExpandoObject>();
                    foreach (var child in children) valuesList.Add((ExpandoObject)GetDynamic(child));
                    parentDictionary[children.First().Name.LocalName] = valuesList;
                }
            }
            else
            {
                // With mixed names, a child with sub-elements nests as an expando and a leaf
                // becomes its text. A repeated name or a clash with an attribute key keeps the
                // last value written.
                foreach (var child in parentElement.Elements())
                    if (child.HasElements)
                    {
                        var value = GetDynamic(child);
                        parentDictionary[child.Name.LocalName] = value;
                    }
                    else
                    {
                        parentDictionary[child.Name.LocalName] = child.Value;
                    }
            }

        return parentObject;
    }
}
