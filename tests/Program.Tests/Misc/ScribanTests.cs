using evdaro.Scriban;
using Xunit;

namespace Program.Tests.Misc;

public static class RaceFunctions
{
    public static string Greet(string name) => "Hi " + name;
    public static int DoubleIt(int value) => value * 2;
}

#pragma warning disable CS0618 // ScribanContext is marked obsolete but still in use
public class RaceScribanContext : ScribanContext
{
    protected override void AddFunctions()
    {
        // The functions are registered twice, globally and under the "race" prefix. Both sets show
        // up in the function list below.
        AddFunction(typeof(RaceFunctions));
        AddFunction("race", typeof(RaceFunctions));
    }
}

public class ScribanTests
{
    [Fact]
    public void TemplateRendersWithContextFunctionsAndListsTheirDocumentation()
    {
        var context = new RaceScribanContext();
        context.Add("runner", "Ann");
        // Names resolve regardless of case. DoubleIt is reached by its snake_case name.
        var template = context.GetTemplate("{{ Greet runner }} / {{ race.double_it 21 }} / {{ RUNNER }}");
        Assert.False(template.HasErrors, template.ErrorMessages);
        Assert.Equal("Hi Ann / 42 / Ann", template.Render());

        Assert.True(context.GetTemplate("{{ Greet ").HasErrors);
        // GetTemplate already reports an argument that cannot be converted to int.
        Assert.True(context.GetTemplate("{{ race.double_it 'x' }}").HasErrors);

        var doc = Path.GetTempFileName();
        // Member ids use the "M:Namespace.Type.Method(ParameterTypes)" form. The cref is shortened
        // to the type's name and the line break becomes one space.
        File.WriteAllText(doc, """
            <doc><members>
            <member name="M:Program.Tests.Misc.RaceFunctions.Greet(System.String)">
              <summary>Greets a <see cref="T:System.String"/>
                runner.</summary>
            </member>
            </members></doc>
            """);
        ScribanDocumentationHelper.LoadXmlDocumentation(doc);
        // The documentation is held in memory once loaded, so the file can go before it is
        // queried.
        File.Delete(doc);

        var functions = context.GetFunctionInformation()
            .Select(f => $"{f.Namespace}{f.Name}({string.Join(",", f.Parameters)}) {f.ReturnTypeName}|{f.DocumentationSummary}");
        // The list is sorted by name, with unprefixed functions ahead of "race." ones.
        Assert.Equal(new[]
        {
            "DoubleIt(Int32 value) Int32|", "Greet(String name) String|Greets a String runner.",
            "race.DoubleIt(Int32 value) Int32|", "race.Greet(String name) String|Greets a String runner.",
        }, functions);
        Assert.Contains(context.GetVariableInformation(), v => v.Name == "runner" && v.TypeName == "String");
    }
}
