/*
 * Decides whether a type, or one object of it, holds a license by finding a resolver for the type
 * and asking it for a license. Resolvers come either from explicit registration or from a
 * LicenseProviderAttribute on the type. They are cached per type under one lock, and a second
 * cache keyed by resolver class lets resolver instances be shared. Every public check goes through
 * the private IsLicensed or IsLicensedAsync. For a type-only check, these move on to the base type
 * when the type has no resolver at all.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

internal sealed class LicenseManager2
{
	/// <summary>
	/// Maps a resolver's concrete class to its instance, so types whose attributes name the same
	/// resolver class reuse one object.
	/// </summary>
	private static volatile Dictionary<Type, object> lightweightLicenseProviders;

	/// <summary>
	/// Per-type resolver cache. A null value records that the type has no resolver, so its
	/// attribute is not read again.
	/// </summary>
	private static volatile Dictionary<Type, ILicenseResolverBase> licenseProviders;

	/// <summary>
	/// Guards both dictionaries; every read and write of them happens inside this lock.
	/// </summary>
	private static object lockObj = new object();

	/// <summary>
	/// Read anew on each check, so the license source used is whatever the service locator holds at
	/// call time.
	/// </summary>
	public static ILicenseSource CurrentContext => ServiceLocator.Instance.LicenseSource;

	/// <summary>
	/// Overwrites any cached resolver for the type. Passing null records that the type has no
	/// resolver, so its attribute is never consulted afterwards.
	/// </summary>
	public static void RegisterProvider(Type type, ILicenseResolverBase provider)
	{
		SetLicenseProvider(type, provider);
	}

	public static ILicenseResolverBase GetProvider(Type type)
	{
		return QueryProvider(type);
	}

	/// <summary>
	/// With fResolve set, resolver exceptions propagate rather than counting as unlicensed. A
	/// license that is found is disposed at once, since only the outcome matters here.
	/// </summary>
	public static void ValidateLicense(Type type)
	{
		if (!IsLicensed(type, null, fResolve: true, out var license))
		{
			throw new LicenseException(type);
		}
		if (license is IDisposable disposable)
		{
			disposable.Dispose();
		}
	}

	public static async Task<ILicense> RequestLicenseAsync(Type type, CancellationToken cancellationToken = default(CancellationToken))
	{
		ILicense license = await IsLicensedAsync(type, null, fResolve: true, cancellationToken);
		if (license == null)
		{
			throw new LicenseException(type);
		}
		return license;
	}

	/// <summary>
	/// Unlike ValidateLicense, the license is returned undisposed, so the caller owns it.
	/// </summary>
	public static ILicense RequestLicense(Type type, object instance)
	{
		if (!IsLicensed(type, instance, fResolve: true, out var license))
		{
			throw new LicenseException(type, instance);
		}
		return license;
	}

	public static async Task<ILicense> RequestInstanceLicenseAsync(Type type, object instance, CancellationToken cancellationToken = default(CancellationToken))
	{
		ILicense license = await IsLicensedAsync(type, instance, fResolve: true, cancellationToken);
		if (license == null)
		{
			throw new LicenseException(type, instance);
		}
		return license;
	}

	/// <summary>
	/// With fResolve false, a resolver exception is swallowed and reads as not licensed.
	/// </summary>
	public static bool IsLicensed(Type type)
	{
		ILicense license;
		bool result = IsLicensed(type, null, fResolve: false, out license);
		if (license is IDisposable disposable)
		{
			disposable.Dispose();
		}
		return result;
	}

	/// <summary>
	/// Unlike the synchronous IsLicensed(Type), this passes fResolve true, so a resolver exception
	/// propagates instead of yielding false.
	/// </summary>
	public static async Task<bool> IsLicensedAsync(Type type, CancellationToken cancellationToken = default(CancellationToken))
	{
		ILicense license = await IsLicensedAsync(type, null, fResolve: true, cancellationToken);
		if (license is IDisposable disposable)
		{
			disposable.Dispose();
		}
		return license != null;
	}

	public static bool IsValid(Type type)
	{
		ILicense license;
		bool result = IsLicensed(type, null, fResolve: false, out license);
		if (license is IDisposable disposable)
		{
			disposable.Dispose();
		}
		return result;
	}

	/// <summary>
	/// The license stays with the caller. If a resolver exception is swallowed, this returns false
	/// with license null.
	/// </summary>
	public static bool IsValid(Type type, object instance, out ILicense license)
	{
		return IsLicensed(type, instance, fResolve: false, out license);
	}

	private static bool IsLicensed(Type type, object instance, bool fResolve, out ILicense license)
	{
		return IsLicensed(CurrentContext, type, instance, fResolve, out license);
	}

	private static Task<ILicense> IsLicensedAsync(Type type, object instance, bool fResolve, CancellationToken cancellationToken)
	{
		return IsLicensedAsync(CurrentContext, type, instance, fResolve, cancellationToken);
	}

	/// <summary>
	/// Example: B derives from A, B has no resolver, and A's resolver returns a license. With
	/// instance null, the check for B falls through to A and succeeds. If B's own resolver returns
	/// null, the answer is false with no climb to A. With a non-null instance and no resolver,
	/// there is no climb and the result is false.
	/// </summary>
	private static bool IsLicensed(ILicenseSource currentContext, Type type, object instance, bool fResolve, out ILicense license)
	{
		license = null;
		ILicenseResolverBase provider = FindProvider(type);
		if (provider != null)
		{
			try
			{
				license = provider.GetLicense(currentContext, type, instance);
			}
			catch (Exception)
			{
				// Without fResolve, a failing resolver leaves license null, which the next check
				// turns into false.
				if (fResolve)
				{
					throw;
				}
			}
			if (license == null)
			{
				return false;
			}
		}
		// Reached with license null only when the type has no resolver. The climb stops at object
		// or at a type with no base.
		if (license == null && instance == null)
		{
			Type baseType = type.BaseType;
			if (baseType == null || baseType == typeof(object))
			{
				return false;
			}
			if (!IsLicensed(currentContext, baseType, null, fResolve, out license))
			{
				return false;
			}
		}
		return license != null;
	}

	private static async Task<ILicense> IsLicensedAsync(ILicenseSource currentContext, Type type, object instance, bool fResolve, CancellationToken cancellationToken)
	{
		ILicenseResolverBase provider = FindProvider(type);
		ILicense license = null;
		if (provider != null)
		{
			try
			{
				// Resolvers that support async are awaited with the token; others are called
				// synchronously on this thread.
				if (provider is IAsyncLicenseResolver asyncResolver)
				{
					license = await asyncResolver.GetLicenseAsync(currentContext, type, instance, cancellationToken);
				}
				else
				{
					license = provider.GetLicense(currentContext, type, instance);
				}
			}
			catch (Exception)
			{
				if (fResolve)
				{
					throw;
				}
			}
			if (license == null)
			{
				return null;
			}
		}
		if (license == null && instance == null)
		{
			Type baseType = type.BaseType;
			if (baseType == null || baseType == typeof(object))
			{
				return null;
			}
			return await IsLicensedAsync(currentContext, baseType, null, fResolve, cancellationToken);
		}
		return license;
	}

	/// <summary>
	/// Lookup order is the per-type cache, then the type's LicenseProviderAttribute, reusing a
	/// cached resolver of the named class before creating a new one.
	/// </summary>
	private static ILicenseResolverBase FindProvider(Type type)
	{
		ILicenseResolverBase licenseProvider = QueryProvider(type);
		// A stored null counts as existing, so types without a resolver skip the attribute read on
		// later calls.
		if (licenseProvider == null && !DoesLicenseProviderExist(type))
		{
			LicenseProviderAttribute licenseProviderAttribute = (LicenseProviderAttribute)CommonHelpers.GetAttribute(type, typeof(LicenseProviderAttribute), false);
			if (licenseProviderAttribute != null)
			{
				Type licenseProvider2 = licenseProviderAttribute.LicenseProvider;
				if (licenseProvider == null)
				{
					licenseProvider = QueryProviderFromCache(licenseProvider2);
				}
				if (licenseProvider == null)
				{
					licenseProvider = (ILicenseResolverBase)CommonHelpers.CreateInstance(licenseProvider2);
				}
			}
			// Stores the outcome even when it is null, and files a new resolver under its class
			// for reuse.
			SetLicenseProvider(type, licenseProvider);
		}
		return licenseProvider;
	}

	private static ILicenseResolverBase QueryProviderFromCache(Type type)
	{
		lock (lockObj)
		{
			if (lightweightLicenseProviders != null && lightweightLicenseProviders.TryGetValue(type, out var value))
			{
				return (ILicenseResolverBase)value;
			}
			return null;
		}
	}

	private static void SetLicenseProvider(Type type, ILicenseResolverBase provider)
	{
		lock (lockObj)
		{
			if (licenseProviders == null)
			{
				licenseProviders = new Dictionary<Type, ILicenseResolverBase>();
			}
			licenseProviders[type] = provider;
			if (provider != null)
			{
				(lightweightLicenseProviders ?? (lightweightLicenseProviders = new Dictionary<Type, object>()))[provider.GetType()] = provider;
			}
		}
	}

	private static bool DoesLicenseProviderExist(Type type)
	{
		lock (lockObj)
		{
			return licenseProviders != null && licenseProviders.ContainsKey(type);
		}
	}

	private static ILicenseResolverBase QueryProvider(Type type)
	{
		lock (lockObj)
		{
			return (licenseProviders == null || !licenseProviders.TryGetValue(type, out var value)) ? null : value;
		}
	}
}
