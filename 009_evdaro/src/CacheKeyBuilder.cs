/*
 * Builds a cache key that is safe to use as a file name. It concatenates the provider's machine
 * id, the license product, and the package's name and description, and leaves out whichever of the
 * first two is null.
 */
using System.Text;

internal static class CacheKeyBuilder
{
	public static string ComputeKey(PackageBase package, InfoProviderBase provider)
	{
		StringBuilder builder = new StringBuilder();

		if (provider != null)
			builder.Append(provider.MachineId);

		if (package.License != null)
			builder.Append(package.License.Product);

		builder.Append(package.Name);
		builder.Append(package.Description);

		return CommonHelpers.SanitizeFileName(builder.ToString());
	}
}
