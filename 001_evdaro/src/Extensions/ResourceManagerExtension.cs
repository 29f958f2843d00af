/*
 * Looks up a resource name through ToLocalizedString, returning "---name---" when it is missing.
 */
using System.Resources;

namespace evdaro.Extensions;

public static class ResourceManagerExtension
{
    public static string GetStringOrPlaceholder( this ResourceManager resourceManager, string name, params object[] format )
    {
        return name.ToLocalizedString( resourceManager, format );
    }
}
