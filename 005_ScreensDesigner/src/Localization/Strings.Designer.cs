namespace ScreensDesigner.Localization;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
public class Strings
{

    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Strings()
    {
    }

    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager
    {
        get
        {
            if ((resourceMan == null))
            {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ScreensDesigner.Localization.Strings", typeof(Strings).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }

    /// <summary>
    ///   Overrides the current thread's CurrentUICulture property for all
    ///   resource lookups using this strongly typed resource class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Globalization.CultureInfo Culture
    {
        get
        {
            return resourceCulture;
        }
        set
        {
            resourceCulture = value;
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to About.
    /// </summary>
    public static string About
    {
        get
        {
            return ResourceManager.GetString("About", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Error.
    /// </summary>
    public static string Error
    {
        get
        {
            return ResourceManager.GetString("Error", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to File.
    /// </summary>
    public static string File
    {
        get
        {
            return ResourceManager.GetString("File", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Layout could not be loaded. The following error occured:
    /// {0}.
    /// </summary>
    public static string LayoutLoadErrorMessage
    {
        get
        {
            return ResourceManager.GetString("LayoutLoadErrorMessage", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Load Layout.
    /// </summary>
    public static string LoadLayout
    {
        get
        {
            return ResourceManager.GetString("LoadLayout", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Log.
    /// </summary>
    public static string Log
    {
        get
        {
            return ResourceManager.GetString("Log", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to New Layout.
    /// </summary>
    public static string NewLayout
    {
        get
        {
            return ResourceManager.GetString("NewLayout", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to Settings.
    /// </summary>
    public static string Settings
    {
        get
        {
            return ResourceManager.GetString("Settings", resourceCulture);
        }
    }
}
