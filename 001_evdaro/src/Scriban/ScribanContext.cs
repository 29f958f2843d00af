/*
 * Exposes a set of .NET functions and named values to Scriban templates through one global script
 * object, and lists what that object holds. The constructor builds the object, lets the subclass
 * fill it through the virtual AddFunctions, then pushes it onto a template context; GetTemplate
 * passes this context object to each template it makes. Add and Remove change the same object
 * later, so values set after construction are still seen. The two information methods walk it
 * recursively, splitting plain values from functions.
 */
using System;
using System.Collections.Generic;
using Scriban;
using Scriban.Runtime;
using System.IO;
using System.Linq;
using System.Reflection;
using evdaro.Extensions;


namespace evdaro.Scriban;

[Obsolete("Use evdaro.Scripting instead")]
public class ScribanContext
{
    internal TemplateContext   TemplateContext;
    internal ScriptObject      ScriptObject;

    /// <summary>
    /// Keeps member names exactly as declared.
    /// </summary>
    private  MemberRenamerDelegate UnchangedMemberRenamer = m => m.Name;

    /// <summary>
    /// Keys compare by invariant culture ignoring case, so "Name" and "name" are one entry and an
    /// Add of either replaces the other.
    /// </summary>
    private  IEqualityComparer<string> _nameComparer = new InvariantCaseStringComparer();


    static ScribanContext()
    {
        try
        {
            // Function summaries come from an XML file beside the entry assembly; any failure,
            // including GetEntryAssembly returning null, is swallowed so the static constructor
            // does not throw.
            ScribanDocumentationHelper.LoadXmlDocumentation(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "RaceResultExchange.xml"));
        }
        catch (System.Exception)
        {
            ;
        }

    }


    public ScribanContext(object parent = null)
    {
        ScriptObject = new ScriptObject(_nameComparer);

        // Virtual call from the constructor: a subclass must override it, since the base version
        // throws and makes construction fail.
        AddFunctions();

        TemplateContext = new ScribanTemplateContext(parent, _nameComparer)
        {
            MemberRenamer = UnchangedMemberRenamer,
        };

        // Pushed as global, its keys become top-level names in templates rendered with this
        // context.
        TemplateContext.PushGlobal(ScriptObject);
    }


    protected virtual void AddFunctions()
    {
        throw new System.NotSupportedException();
    }


    /// <summary>
    /// Imports twice, under the declared member names and then under Scriban's default snake_case
    /// names, so templates can call either form.
    /// </summary>
    protected void AddFunction(Type functionsType)
    {
        ScriptObject.Import(functionsType, null, UnchangedMemberRenamer);
        ScriptObject.Import(functionsType);
    }


    protected void AddFunction(string ns, Type functionsType)
    {
        var functionsObject = new ScriptObject(_nameComparer);

        functionsObject.Import(functionsType, null, UnchangedMemberRenamer);
        functionsObject.Import(functionsType);

        // Read-only, so template code can't assign over the namespace entry; its functions are
        // reached as ns.name.
        ScriptObject.SetValue(ns, functionsObject, true);
    }


    public ScribanTemplate GetTemplate(string templateString)
    {
        return new ScribanTemplate(this, templateString);
    }


    public void Add(string key, object value)
    {
        // Null or empty keys are ignored; the value is stored writable, so a later Add may replace
        // it.
        if (key.IsNullOrEmpty())
        {
            return;
        }

        ScriptObject.SetValue(key, value, false);
    }


    public void Remove(string key)
    {
        if (ScriptObject.ContainsKey(key))
        {
            ScriptObject.Remove(key);
        }
    }


    public List<ScribanVariableInformation> GetVariableInformation()
    {
        var variables = new List<ScribanVariableInformation>();

        AddVariableInformation("", ScriptObject, variables);

        return variables;
    }


    private void AddVariableInformation(string ns, ScriptObject scriptObject, List<ScribanVariableInformation> variables)
    {
        foreach (var scriptVariable in scriptObject)
        {
            if (scriptVariable.Value is DelegateCustomFunction ||
                scriptVariable.Value is DynamicCustomFunction)
            {
            }
            else
            {
                if (scriptVariable.Value is ScriptObject scriptObject2)
                {
                    // The prefix is only this key, not the full path: for a holding b holding c,
                    // c's entries get namespace "b.".
                    AddVariableInformation(scriptVariable.Key + ".", scriptObject2, variables);
                }
                else
                {
                    var variableInformation = new ScribanVariableInformation
                    {
                        Namespace = ns,
                        Name      = scriptVariable.Key,
                        Value     = scriptVariable.Value,
                        TypeName  = GetTypeName(scriptVariable.Value?.GetType())
                    };

                    variables.Add(variableInformation);
                }
            }
        }
    }


    private string GetTypeName(Type type)
    {
        if (type == null)
        {
            return "NULL";
        }

        // Nullable<int> gives "Int32?"; other generics keep the backtick name, e.g. List<string>
        // gives "List`1".
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Nullable<>))
        {
            return type.GetGenericArguments()[0].Name + "?";
        }

        return type.Name;
    }


    public List<ScribanFunctionInformation> GetFunctionInformation()
    {
        var functions = new List<ScribanFunctionInformation>();

        AddFunctionInformation("", ScriptObject, functions);

        // The top level has namespace "", so it sorts first.
        functions = functions.OrderBy(m => m.Namespace).ThenBy(m => m.Name).ToList();
        return functions;
    }


    private void AddFunctionInformation(string ns, ScriptObject scriptObject, List<ScribanFunctionInformation> variables)
    {
        foreach (var scriptVariable in scriptObject)
        {
            if (scriptVariable.Value is DelegateCustomFunction dcf)
            {
                // Drops the snake_case copies made by AddFunction, and also any declared name
                // containing an underscore.
                if (scriptVariable.Key.Contains("_"))
                {
                    continue;
                }

                var parameters = new List<ScribanFunctionParameterInformation>();

                for (int i = 0; i < dcf.ParameterCount; i++)
                {
                    var p = dcf.GetParameterInfo(i);

                    parameters.Add(new ScribanFunctionParameterInformation
                    {
                        Name     = p.Name,
                        TypeName = GetTypeName(p.ParameterType)
                    });
                }

                var functionInformation = new ScribanFunctionInformation
                {
                    Method               = dcf.Method,
                    Namespace            = ns,
                    Name                 = scriptVariable.Key,
                    ReturnTypeName       = GetTypeName(dcf.ReturnType),
                    Parameters           = parameters,
                    DocumentationSummary = ScribanDocumentationHelper.GetDocumentationSummary(dcf.Method)
                };

                variables.Add(functionInformation);
            }
            else
            {
                if (scriptVariable.Value is DynamicCustomFunction dynamicCustomFunction)
                {
                }
                else
                {
                    if (scriptVariable.Value is ScriptObject scriptObject2)
                    {
                        AddFunctionInformation(scriptVariable.Key + ".", scriptObject2, variables);
                    }
                }
            }
        }
    }
}


/// <summary>
/// Hash codes follow the same invariant ignore-case rule as Equals, which dictionary lookups in
/// script objects need.
/// </summary>
public class InvariantCaseStringComparer : IEqualityComparer<string>
{
    public bool Equals(string x, string y)
    {
        return string.Equals(x, y, StringComparison.InvariantCultureIgnoreCase);
    }


    public int GetHashCode(string obj)
    {
        return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj);
    }
}
