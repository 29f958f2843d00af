using System.Dynamic;
using System.Runtime.CompilerServices;
using evdaro.Logging;
using ScreensServer.Presentation;
using Xunit;

namespace Program.Tests.Internals;

internal static class Server
{
    /// <summary>
    /// The render manager the sources hand their results to. Its constructor builds WPF
    /// members, which can't load on Linux, so only what the sources read is set here.
    /// </summary>
    public static RenderManager RenderManager()
    {
        var renderManager = (RenderManager)RuntimeHelpers.GetUninitializedObject(typeof(RenderManager));
        renderManager.Log = new Logging("Internals", Path.GetTempPath());
        renderManager.SourceGlobals = new ExpandoObject();
        return renderManager;
    }

    /// <summary>
    /// Waits until the source named <paramref name="name"/> has handed on a result that passes <paramref name="test"/>.
    /// </summary>
    public static T WaitForSource<T>(RenderManager renderManager, string name, Func<T, bool>? test = null) where T : class
    {
        for (var i = 0; i < 100; i++)
        {
            if (renderManager.SourceGlobals.TryGetValue(name, out var value) && value is T result && (test == null || test(result)))
                return result;
            Thread.Sleep(50);
        }
        Assert.Fail($"source {name} handed nothing on within 5 s");
        return null;
    }
}
