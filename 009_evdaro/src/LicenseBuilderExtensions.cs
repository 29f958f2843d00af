/*
 * Extension methods that let callers configure an ILicense fluently and then turn it into a
 * signed, stored or checked ILicenseStore. Every license method checks its target for null,
 * changes it in place and returns the same object, so calls can be chained. Policy objects in
 * Extensions are found or created through GetOrAddExtension, so repeated calls for one policy type
 * edit a single shared instance. Store creation resolves a factory for the license's runtime type
 * from ServiceLocator, and signing, validation and file methods then operate on that store. The
 * store must have a verifier in Settings before ValidateLicense.
 */
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
internal static class LicenseBuilderExtensions
{
    /// <summary>
    /// Clears Features and leaves exactly one entry, "license.missing_key". Any feature strings
    /// added earlier are lost.
    /// </summary>
    public static T ResetFeatures<T>(this T a) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        a.Features.Clear();
        a.Features.Add("license.missing_key");
        return a;
    }

    /// <summary>
    /// Adds the assembly's full name to Features. Restrictions are replaced only when the assembly
    /// carries an AssemblyProductAttribute. Without one, Restrictions is left as it was.
    /// </summary>
    public static T FromAssembly<T>(this T a, Assembly b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == (Assembly)(null)))
        {
            throw new System.ArgumentNullException("assembly");
        }
        a.Features.Add(b.FullName);
        // The false argument skips inherited attributes. The cast relies on GetCustomAttributes
        // returning an array typed to the requested attribute.
        var d = ((AssemblyProductAttribute[])(b.GetCustomAttributes(typeof(global::System.Reflection.AssemblyProductAttribute), false)));
        if ((d != null))
        {
            if ((d.Length != 0))
            {
                // A new ProductSettings is built rather than editing an existing one, so fields
                // not set below are dropped from any earlier Restrictions.
                ProductSettings e = (new ProductSettings());
                var f = ((AssemblyDescriptionAttribute[])(b.GetCustomAttributes(typeof(global::System.Reflection.AssemblyDescriptionAttribute), false)));
                var g = ((AssemblyFileVersionAttribute[])(b.GetCustomAttributes(typeof(global::System.Reflection.AssemblyFileVersionAttribute), false)));
                e.Name = d[0].Product;
                if ((g != null))
                {
                    if ((g.Length != 0))
                    {
                        e.ProductCompany = g[0].Version;
                    }
                }

                if ((f != null))
                {
                    if ((f.Length != 0))
                    {
                        e.ProductTag = f[0].Description;
                    }
                }

                a.Restrictions = e;
            }
        }

        return a;
    }

    /// <summary>
    /// Only the ConnectionString of the parsed result is kept, appended to Features. Validation of
    /// b is left to ConnectionSettings3.Parse.
    /// </summary>
    public static T WithParsedLicense<T>(this T a, string b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        ConnectionSettings3 c = ConnectionSettings3.Parse(b);
        a.Features.Add(c.ConnectionString);
        return a;
    }

    public static T WithIdentifier<T>(this T a, string b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("value");
        }
        a.Product = b;
        return a;
    }

    public static T WithCount<T>(this T a, int b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        // The int is stored unchanged, with no range check.
        a.LicenseVersion = (b);
        return a;
    }

    /// <summary>
    /// The generated length is the prefix length plus c. For example, prefix "LIC-" (4 characters)
    /// with the default c of 5 calls Generate("LIC-", 9). The defaults give Generate("", 5).
    /// </summary>
    public static T WithIdentifierPadding<T>(this T a, string b = "", int c = 5) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("prefix");
        }
        a.Product = TokenGenerator.Generate(b, (b.Length + c));
        return a;
    }

    public static T WithType<T>(this T a, string b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("value");
        }
        a.Type = b;
        return a;
    }

    /// <summary>
    /// A null date is accepted and clears IssueDate.
    /// </summary>
    public static T WithIssueDate<T>(this T a, System.DateTime? b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        a.IssueDate = b;
        return a;
    }

    public static T ExpiresAt<T>(this T a, System.DateTime? b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        a.ExpiryDate = b;
        return a;
    }

    public static T WithNotBefore<T>(this T a, System.DateTime? b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        a.LastValidatedDate = b;
        return a;
    }

    /// <summary>
    /// The argument order differs from the property order. c is the email address, d the
    /// organisation, e the organisation unit and f the key bytes.
    /// </summary>
    public static T LicensedTo<T>(this T a, string b, string c = null, string d = null, string e = null, byte[] f = null) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("obj");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("name");
        }
        // An existing Licensee is reused rather than replaced. Every field is still overwritten
        // below, so optional arguments left out reset earlier values to null.
        Babel.Licensing.Licensee g = a.Licensee;
        if ((g == null))
        {
            g = new Babel.Licensing.Licensee();
            a.Licensee = g;
        }

        g.Name = b;
        g.OrganisationUnit = e;
        g.EmailAddress = c;
        g.Organisation = d;
        g.Key = f;
        return a;
    }

    /// <summary>
    /// c sets the company, d the tag, e the channel and f the category. An existing Restrictions
    /// object is reused, but all five fields are overwritten, so omitted arguments become null.
    /// </summary>
    public static T WithProductInfo<T>(this T a, string b, string c = null, string d = null, string e = null, string f = null) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("obj");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("name");
        }
        ProductSettings g = a.Restrictions;
        if ((g == null))
        {
            g = new ProductSettings();
            a.Restrictions = g;
        }

        g.Name = b;
        g.ProductCompany = c;
        g.ProductTag = d;
        g.ProductCategory = f;
        g.ProductChannel = e;
        return a;
    }

    /// <summary>
    /// Puts the "missing_feature" placeholder into Tags as its only entry. AddFeatures removes that
    /// placeholder again.
    /// </summary>
    public static T ResetFeatureFlags<T>(this T a) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        a.Tags.Clear();
        a.Tags.Add("missing_feature");
        return a;
    }

    public static T AddFeatures<T>(this T a, params string[] b) where T : ILicense
    {
        string[] c = default;
        int d = default;
        string e = default;
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("values");
        }
        // The placeholder is removed even when b is empty. An empty call therefore leaves Tags
        // without "missing_feature".
        a.Tags.Remove("missing_feature");
        c = b;
        while ((d < c.Length))
        {
            e = (c[d]);
            // Duplicates are skipped against existing tags and against tags added earlier in the
            // same call. For example, ("a", "a", "b") on empty Tags adds "a" and "b" once each.
            if ((a.Tags.Contains(e) == false))
            {
                a.Tags.Add(e);
            }

            d++;
        }

        return a;
    }

    /// <summary>
    /// Names must be unique across Components, and a repeat throws InvalidOperationException. The
    /// value c may be null.
    /// </summary>
    public static T AddAttribute<T>(this T a, string b, string c) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("name");
        }
        // The name comparison uses string equality, so it is case-sensitive and ordinal.
        NameValueNode d = a.Components.FirstOrDefault((e) => (e.Name == b));
        if ((d != null))
        {
            throw new System.InvalidOperationException("A setting with this name already exists");
        }

        d = new NameValueNode(b, c);
        a.Components.Add(d);
        return a;
    }

    public static T AddAttributes<T>(this T a, System.Collections.Generic.IDictionary<string, string> b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("data");
        }
        // Dictionary keys are already unique, so a clash can only be with entries that existed
        // before the call. Entries added before the clash stay in Components when the exception is
        // thrown.
        foreach (var c in b)
        {
            if ((a.Components.FirstOrDefault((e) => (e.Name == c.Key)) != null))
            {
                throw new System.InvalidOperationException("A setting with this name already exists");
            }

            a.Components.Add(new NameValueNode(c.Key, c.Value));
        }

        return a;
    }

    /// <summary>
    /// The supplied nodes are added as is, not copied. Each name is checked against Components as
    /// it grows, so a repeated name inside b also throws, after earlier nodes were added.
    /// </summary>
    public static T AddAttributeRange<T>(this T a, params NameValueNode[] b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("settings");
        }
        NameValueNode[] c = b;
        // The lambda captures d, but FirstOrDefault runs it at once, within the same iteration.
        for (int d = 0; d < c.Length; d++)
        {
            if ((a.Components.FirstOrDefault((e) => (e.Name == c[d].Name)) != null))
            {
                throw new System.InvalidOperationException("A setting with this name already exists");
            }

            a.Components.Add(c[d]);
        }

        return a;
    }

    /// <summary>
    /// Creates a new KeyedNode named b. Its Title comes from TokenGenerator.Generate("file", 5),
    /// and the other fields are copied from the arguments. A name already in Signatures throws
    /// InvalidOperationException.
    /// </summary>
    public static T AddAddon<T>(this T a, string b, string c, byte[] d, System.DateTime? e = default, byte[] f = null) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("name");
        }
        KeyedNode g = a.Signatures.FirstOrDefault((h) => (h.Name == b));
        if ((g != null))
        {
            throw new System.InvalidOperationException("A module with this name already exists");
        }

        g = new KeyedNode(b);
        g.Title = TokenGenerator.Generate("file", 5);
        g.Group = c;
        g.Payload = d;
        g.ExpiresAt = e;
        g.Key = f;
        a.Signatures.Add(g);
        return a;
    }

    /// <summary>
    /// Adds the caller's node itself after the name check, so later changes to b also affect the
    /// license.
    /// </summary>
    public static T AddAddonEntry<T>(this T a, KeyedNode b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("module");
        }
        KeyedNode c = a.Signatures.FirstOrDefault((d) => (d.Name == b.Name));
        if ((c != null))
        {
            throw new System.InvalidOperationException("A module with this name already exists");
        }

        a.Signatures.Add(b);
        return a;
    }

    /// <summary>
    /// Nodes are checked and added one at a time. A clash part-way leaves the earlier nodes in
    /// Signatures.
    /// </summary>
    public static T AddAddons<T>(this T a, params KeyedNode[] b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("modules");
        }
        KeyedNode[] c = b;
        for (int d = 0; d < c.Length; d++)
        {
            if ((a.Signatures.FirstOrDefault((e) => (e.Name == c[d].Name)) != null))
            {
                throw new System.InvalidOperationException("A module with this name already exists");
            }

            a.Signatures.Add(c[d]);
        }

        return a;
    }

    /// <summary>
    /// Unlike the attribute and addon methods, a name clash here throws ArgumentException. Earlier
    /// items from the same call remain added.
    /// </summary>
    public static T AddComponents<T>(this T a, params PackageBase[] b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("restrictions");
        }
        PackageBase[] c = b;
        for (int d = 0; d < c.Length; d++)
        {
            if ((a.Extensions.FirstOrDefault((e) => (e.Name == c[d].Name)) != null))
            {
                throw new System.ArgumentException("A licsensing condition with the same name already exists");
            }

            a.Extensions.Add(c[d]);
        }

        return a;
    }

    /// <summary>
    /// Fills the single StandardPackage in Extensions, creating it if absent. The defaults set
    /// Title to "" and LastBuilt to null.
    /// </summary>
    public static T WithSupport<T>(this T a, string b, string c = "", System.DateTime? d = default) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("platform");
        }
        StandardPackage f = a.GetOrAddExtension<StandardPackage>();
        f.Author = b;
        f.Title = c;
        f.LastBuilt = d;
        return a;
    }

    /// <summary>
    /// The nullable comparison with 0 is false for null. So null skips both the range check and the
    /// assignment, and leaves MaxDays unchanged. A value of -1 throws, while 0 is stored.
    /// </summary>
    public static T WithMinimumUsers<T>(this T a, int? b) where T : ILicense
    {
        int c = 0;
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b < c))
        {
            throw new System.ArgumentOutOfRangeException("days");
        }
        if ((b != null))
        {
            a.GetOrAddExtension<ExpiryPolicy>().MaxDays = (b);
        }

        return a;
    }

    /// <summary>
    /// A null span leaves MaxAge unchanged and does not create the ExpiryPolicy.
    /// </summary>
    public static T WithGracePeriod<T>(this T a, System.TimeSpan? b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b != null))
        {
            a.GetOrAddExtension<ExpiryPolicy>().MaxAge = (b);
        }

        return a;
    }

    /// <summary>
    /// The lower bound is 1. A value of 0 throws, a value of 1 is stored, and null changes nothing.
    /// </summary>
    public static T WithMaximumUsers<T>(this T a, int? b) where T : ILicense
    {
        int c = 1;
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b < c))
        {
            throw new System.ArgumentOutOfRangeException("lowest");
        }

        if ((b != null))
        {
            a.GetOrAddExtension<ExpiryPolicy>().MaxUses = (b);
        }

        return a;
    }

    /// <summary>
    /// The lower bound is 1 here as well. Null is ignored, and a valid value goes to MaxCount on
    /// the shared ExpiryPolicy.
    /// </summary>
    public static T WithMaximumSeats<T>(this T a, int? b) where T : ILicense
    {
        int c = 1;
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b < c))
        {
            throw new System.ArgumentOutOfRangeException("hours");
        }

        if ((b != null))
        {
            a.GetOrAddExtension<ExpiryPolicy>().MaxCount = (b);
        }

        return a;
    }

    public static T WithNotes<T>(this T a, string b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("prefix");
        }
        // The same TokenDataRule instance is reused, so a later call overwrites the Token.
        a.GetOrAddExtension<TokenDataRule>().Token = b;
        return a;
    }

    public static T WithHomepage<T>(this T a, string b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("value");
        }
        a.GetOrAddExtension<RoleAccessRule>().Users = b;
        return a;
    }

    /// <summary>
    /// Sets RequireAuthentication to false on the shared RoleAccessRule, creating the rule if
    /// needed.
    /// </summary>
    public static T WithoutWatermark<T>(this T a) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        a.GetOrAddExtension<RoleAccessRule>().RequireAuthentication = (false);
        return a;
    }

    public static T WithRestrictions<T>(this T a, params string[] b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("platforms");
        }
        // The rule is created even when b is empty, but Roles is only replaced for a non-empty
        // array. For example, ("web", "desktop") becomes "web;desktop".
        RoleAccessRule c = a.GetOrAddExtension<RoleAccessRule>();
        if ((b.Length != 0))
        {
            c.Roles = string.Join(";", b);
        }

        return a;
    }

    /// <summary>
    /// Copies b's identity, dates, type, version, licensee, features, restrictions, components,
    /// signatures and extensions onto a. Tags and LastValidatedDate are not touched. Collections
    /// are cleared first, so a's previous entries are dropped.
    /// </summary>
    public static T CopyFrom<T>(this T a, T b) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("source");
        }
        a.Product = (b.Product);
        a.IssueDate = (b.IssueDate);
        a.ExpiryDate = (b.ExpiryDate);
        a.Type = (b.Type);
        a.LicenseVersion = (b.LicenseVersion);
        if ((b.Licensee == null))
        {
            a.Licensee = (null);
        }
        else
        {
            // The copy constructor is used so that later edits to either license's Licensee do not
            // reach the other.
            a.Licensee = new Babel.Licensing.Licensee(b.Licensee);
        }

        a.Features.Clear();
        foreach (var c in b.Features)
        {
            a.Features.Add(c);
        }

        if ((b.Restrictions == null))
        {
            a.Restrictions = (null);
        }
        else
        {
            a.Restrictions = new ProductSettings(b.Restrictions);
        }

        a.Components.Clear();
        foreach (var d in b.Components)
        {
            // Each node is rebuilt through its copy constructor. Signatures below are handled the
            // same way, so the two licenses share no node objects.
            a.Components.Add(new NameValueNode(d));
        }

        a.Signatures.Clear();
        foreach (var e in b.Signatures)
        {
            a.Signatures.Add(new KeyedNode(e));
        }

        a.Extensions.Clear();
        foreach (var f in b.Extensions)
        {
            // Extensions are abstract PackageBase instances, so a generic deep clone is used
            // rather than per-type copy constructors.
            a.Extensions.Add(DeepCloner.Clone<PackageBase>(f));
        }

        return a;
    }

    public static T WithTrial<T>(this T a, string b, string c = null) where T : ILicense
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        // Both values are stored on the single AllowedValuesRule without checks. Passing null for
        // b clears AllowedValues.
        AllowedValuesRule d = a.GetOrAddExtension<AllowedValuesRule>();
        d.AllowedValues = b;
        d.DefaultValue = c;
        return a;
    }

    /// <summary>
    /// Only stores that also implement ISecretStore can produce text. Any other store throws
    /// ArgumentException.
    /// </summary>
    public static string ToLicenseText(this ILicenseStore a, string b = "")
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("store");
        }
        if ((a is ISecretStore))
        {
            return ((ISecretStore)(a)).Read(b);
        }
        else
        {
            throw new System.ArgumentException("Unsupported store type", ("store"));
        }
    }

    /// <summary>
    /// Builds a store holding this license, assigns b as its verifier, and then calls Clear. A null
    /// b is not rejected here.
    /// </summary>
    public static ILicenseStore CreateLicenseWithKey(this ILicense a, ISignatureVerifier b)
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        ILicenseStore c = a.CreateLicenseInstance();
        c.Settings = b;
        c.Clear();
        return c;
    }

    /// <summary>
    /// Both strings must be non-null and non-empty. Null throws ArgumentNullException and "" throws
    /// ArgumentException. They are then combined by KeyBlob.Create and used as the verifier.
    /// </summary>
    public static ILicenseStore CreateLicenseWithKeyPair(this ILicense a, string b, string c)
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("key");
        }
        if ((b.Length == 0))
        {
            throw new System.ArgumentException("key");
        }
        if ((c == null))
        {
            throw new System.ArgumentNullException("shared_secret");
        }
        if ((c.Length == 0))
        {
            throw new System.ArgumentException("shared_secret");
        }
        KeyBlob d = KeyBlob.Create(b, c);
        return a.CreateLicenseWithKey(d);
    }

    /// <summary>
    /// Builds a store, attaches the verifier and requires IsEmpty to return true. Otherwise it
    /// throws ArgumentException before returning the store.
    /// </summary>
    public static ILicenseStore CreateValidatedLicense(this ILicense a, ISignatureVerifier b)
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        ILicenseStore c = a.CreateLicenseInstance();
        c.Settings = b;
        if ((c.IsEmpty() == false))
        {
            throw new System.ArgumentException("Activation or verification failed");
        }

        return c;
    }

    public static ILicenseStore CreateLicenseFromKeyString(this ILicense a, string b)
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("key");
        }
        if ((b.Length == 0))
        {
            throw new System.ArgumentException("key");
        }
        // No shared secret is passed to KeyBlob.Create, and the result goes through the validating
        // path rather than the signing path.
        KeyBlob c = KeyBlob.Create(b, null);
        return a.CreateValidatedLicense(c);
    }

    /// <summary>
    /// Locates a store by building IFactory&lt;&gt; for the license's runtime type, not the static
    /// type. The ServiceLocator must have a registration for that closed generic type.
    /// </summary>
    public static ILicenseStore CreateLicenseInstance(this ILicense a)
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("license");
        }
        System.Type b = typeof(IFactory<>).MakeGenericType(new System.Type[] { a.GetType() });
        object c = ServiceLocator.Instance.Resolve(b);
        if ((c == null))
        {
            throw new System.InvalidOperationException("Failed to create instance of LicenseStore");
        }

        // GetInterfaceMap throws ArgumentException when the resolved factory does not implement
        // ILicenseProvider.
        System.Type g = c.GetType().GetInterfaceMap(typeof(ILicenseProvider)).InterfaceType;
        if ((g == (System.Type)null))
        {
            throw new System.InvalidOperationException("Failed to find the InStoreWriteManage type");
        }

        // The first method reflection reports on the interface is invoked with no arguments, and
        // its result is cast to ILicenseStore.
        System.Reflection.MethodInfo i = System.Linq.Enumerable.FirstOrDefault(g.GetMethods());
        if ((i == (System.Reflection.MethodInfo)null))
        {
            throw new System.InvalidOperationException("Failed to find the OD method");
        }

        ILicenseStore d = ((ILicenseStore)(i.Invoke(c, (object[])null)));
        // A null result is returned as null without an exception, and the license is not added.
        if ((d != null))
        {
            d.AddOrUpdate(a);
        }

        return d;
    }

    /// <summary>
    /// Both arguments are required. The call goes straight to the store's AddOrUpdate, and the same
    /// store is returned for chaining.
    /// </summary>
    public static T AddLicense<T>(this T a, ILicense b) where T : ILicenseStore
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("store");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("license");
        }
        a.AddOrUpdate(b);
        return a;
    }

    public static T RemoveLicense<T>(this T a, ILicense b) where T : ILicenseStore
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("store");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("license");
        }
        a.Remove(b);
        return a;
    }

    /// <summary>
    /// The verifier must be non-null. Unlike CreateLicenseWithKey, this works on an existing store,
    /// and it also calls Clear after setting Settings.
    /// </summary>
    public static ILicenseStore SignWithKey(this ILicenseStore a, ISignatureVerifier b)
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("store");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("verifier");
        }
        a.Settings = b;
        a.Clear();
        return a;
    }

    public static ILicenseStore SignWithKeyPair(this ILicenseStore a, string b, string c)
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("store");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("key");
        }
        if ((b.Length == 0))
        {
            throw new System.ArgumentException("key");
        }
        if ((c == null))
        {
            throw new System.ArgumentNullException("shared_secret");
        }
        if ((c.Length == 0))
        {
            throw new System.ArgumentException("shared_secret");
        }
        // The key and secret pass the same non-null, non-empty checks as CreateLicenseWithKeyPair
        // before the blob is built.
        a.Settings = KeyBlob.Create(b, c);
        a.Clear();
        return a;
    }

    /// <summary>
    /// Settings must be assigned first, which SignWithKey or SignWithKeyPair do. A store whose
    /// IsEmpty returns false throws ArgumentException.
    /// </summary>
    public static ILicenseStore ValidateLicense(this ILicenseStore a)
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("store");
        }
        if ((a.Settings == null))
        {
            throw new System.ArgumentException("Verifier has not been set");
        }
        if ((a.IsEmpty() == false))
        {
            throw new System.ArgumentException("Activation or verification failed");
        }

        return a;
    }

    public static ILicenseStore LoadFromFile(this ILicenseStore a, string b)
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("store");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("outFile");
        }
        // FileMode.Open throws FileNotFoundException when the path does not exist. FileShare.None
        // locks the file while it is open, and the stream is disposed on exit.
        using (FileStream c = new System.IO.FileStream(b, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None))
        {
            a.SaveTo(c);
        }

        return a;
    }

    public static T0 SaveToFile<T0>(this T0 a, string b) where T0 : ILicenseStore
    {
        if ((a == null))
        {
            throw new System.ArgumentNullException("store");
        }
        if ((b == null))
        {
            throw new System.ArgumentNullException("file");
        }
        // FileMode.Create creates the file or truncates an existing one to zero length before the
        // store is called.
        using (FileStream c = new System.IO.FileStream(b, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
        {
            a.LoadFrom(c);
        }

        return a;
    }

    /// <summary>
    /// Returns the first extension of type T0 if one exists. Otherwise it creates one with a
    /// generated Description from Generate("item", 5) and appends it, so repeated calls keep
    /// returning the same instance.
    /// </summary>
    private static T0 GetOrAddExtension<T0>(this ILicense a) where T0 : PackageBase, new()
    {
        T0 b = a.Extensions.OfType<T0>().FirstOrDefault();
        if ((b == null))
        {
            b = System.Activator.CreateInstance<T0>();
            b.Description = TokenGenerator.Generate("item", 5);
            a.Extensions.Add(b);
        }

        return b;
    }
}
