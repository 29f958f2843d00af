/*
 * Verifies a signed license document and returns the first license in it that passes evaluation
 * for an optional type and argument. Resolve loads the input through a LicenseReader whose nested
 * ResolveContext sends lookups first to the Parent resolver, then to its own base behavior, and
 * finally to the LookupRequested and RouteMissing events. It picks a signature verifier, caches it
 * in Result, and checks the signature over the normalized input bytes. It then filters the
 * licenses by type and evaluates them in order, collecting failures so the thrown exception
 * reflects them.
 */
using System;
using System.Collections.Generic;

internal class RouteResolver : ILicenseSigner, ILicenseIO
{
    private ILicenseResolver parent;

    private ISignatureVerifier result;

    private ILicenseSource conventions;

    public ILicenseResolver Parent
    {
        get
        {
            return this.parent;
        }
        set
        {
            this.parent = value;
        }
    }

    public ISignatureVerifier Result
    {
        get
        {
            return this.result;
        }
        set
        {
            this.result = value;
        }
    }

    /// <summary>
    /// Falls back to ServiceLocator.Instance.LicenseSource on first read; assigning null makes the
    /// next read fetch it again.
    /// </summary>
    public ILicenseSource Conventions
    {
        get
        {
            if (this.conventions == null)
            {
                this.conventions = ServiceLocator.Instance.LicenseSource;
            }
            return this.conventions;
        }
        set
        {
            this.conventions = value;
        }
    }

    public event EventHandler<TypeNameEventArgs> LookupRequested;

    protected virtual void OnLookupRequested(TypeNameEventArgs p0)
    {
        // Copying the delegate to a local first means an unsubscribe between the null check and
        // the call cannot cause a null invocation.
        EventHandler<TypeNameEventArgs> eventHandler = this.LookupRequested;
        if (eventHandler != null)
        {
            eventHandler(this, p0);
        }
    }

    internal void RaiseLookupRequested(TypeNameEventArgs p0)
    {
        this.OnLookupRequested(p0);
    }

    public event EventHandler<LicenseStatusEventArgs> RouteMissing;

    protected virtual void OnRouteMissing(LicenseStatusEventArgs p0)
    {
        EventHandler<LicenseStatusEventArgs> eventHandler = this.RouteMissing;
        if (eventHandler != null)
        {
            eventHandler(this, p0);
        }
    }

    internal void RaiseRouteMissing(LicenseStatusEventArgs p0)
    {
        this.OnRouteMissing(p0);
    }

    /// <summary>
    /// Every exception from Resolve, including the one for a null name, is turned into false.
    /// </summary>
    public bool IsValid(string name, Type type = null, object arg = null)
    {
        try
        {
            return this.Resolve(name, type, arg) != null;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public License4 Resolve(string name, Type type = null, object arg = null)
    {
        ISignatureVerifier verifier;
        if (name == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(85845), 59239));
        }
        // Binds the reader to this resolver, type and argument, so lookups made during Load go
        // through ResolveContext.
        LicenseReader reader = new LicenseReader(new RouteResolver.ResolveContext(this, type, arg));
        reader.Load(name);
        // Once Result is set it is reused for all later calls, and the selection below runs only
        // when nothing is cached.
        verifier = this.Result;
        if (verifier == null)
        {
            // A key loaded for the type wins over the reader's verifier, unless that verifier is a
            // ContextEntry, which then receives the key's blob and is used itself.
            RsaKey key = LicenseResolver.LoadLicense(type);
            if (key == null)
            {
                verifier = reader.Verifier;
            }
            else
            {
                verifier = key;
                if (reader.Verifier is ContextEntry)
                {
                    ((ContextEntry)reader.Verifier).KeyBlob = key.KeyBlob;
                    verifier = reader.Verifier;
                }
            }
            if (verifier == null)
            {
                throw StatusCodes.Code12.ToException(null);
            }
            this.Result = verifier;
        }
        LicenseResolver.EnsureLicensed(verifier);
        XmlNormalizer normalizer = new XmlNormalizer();
        // The signature read from the document is checked against the input string's bytes as
        // produced by XmlNormalizer.
        byte[] data = normalizer.StringToBytes(name);
        if (!verifier.Verify(data, reader.Signature))
        {
            throw StatusCodes.Code8.ToException(null);
        }
        ILicenseSource securityContext = this.Conventions;
        List<LicenseOutcome> list = new List<LicenseOutcome>();
        // The first license that succeeds is returned at once and the rest are never evaluated.
        using (IEnumerator<ILicense> enumerator = RouteFilter.Filter(reader.Licenses, type).GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                License4 license = (License4)enumerator.Current;
                LicenseOutcome item = LicenseResolver.SafeExecute(license, securityContext, type, arg);
                if (item.IsSuccess())
                {
                    return license;
                }
                list.Add(item);
            }
        }
        // With one failed license its own exception is thrown; with two or more a combined one is
        // thrown; with none (nothing passed the filter) Code2 is thrown.
        if (list.Count == 1)
        {
            throw list[0].ToException(null);
        }
        if (list.Count > 1)
        {
            throw LicenseResolver.ToException(list);
        }
        throw StatusCodes.Code2.ToException(null);
    }

    /// <summary>
    /// Lookup context handed to the reader, carrying the owning resolver and the type and argument
    /// of one Resolve call.
    /// </summary>
    private sealed class ResolveContext : PackageFactory, ILicenseFinderEx, ILicenseResolver, ILicenseLookup, ILicenseFinder
    {
        private RouteResolver owner;

        private Type type;

        private object argument;

        public ResolveContext(RouteResolver owner, Type type, object argument)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(85871), 57800));
            }
            this.owner = owner;
            this.type = type;
            this.argument = argument;
        }

        /// <summary>
        /// Tries the parent's FindLicense, then its own FindLicense, and only when a type was given
        /// falls back to ServiceCache using the key.
        /// </summary>
        public PackageBase FindLicenseByKey(string name, string key)
        {
            ILicenseResolver resolver = this.owner.Parent;
            PackageBase package = resolver == null ? null : resolver.FindLicense(name);
            if (package == null)
            {
                package = this.FindLicense(name);
            }
            if (package == null && this.type != null)
            {
                return ServiceCache.Resolve(key, this.owner.Conventions, this.type, this.argument);
            }
            return package;
        }

        /// <summary>
        /// When a parent exists its answer is final, even if null, and the base lookup is never
        /// tried.
        /// </summary>
        public override KeyedNode ResolveLicense(string name)
        {
            ILicenseResolver resolver = this.owner.Parent;
            if (resolver != null)
            {
                return resolver.ResolveLicense(name);
            }
            return base.ResolveLicense(name);
        }

        public override NameValueNode ResolveComponent(string name)
        {
            ILicenseResolver resolver = this.owner.Parent;
            if (resolver != null)
            {
                return resolver.ResolveComponent(name);
            }
            return base.ResolveComponent(name);
        }

        /// <summary>
        /// Returns whatever Context holds after the LookupRequested handlers have run.
        /// </summary>
        public override PackageBase CreateDefaultPackage(string name)
        {
            TypeNameEventArgs args = new TypeNameEventArgs(name);
            this.owner.RaiseLookupRequested(args);
            return args.Context;
        }

        /// <summary>
        /// Asks the parent's LookupKey first; only when that yields nothing is RouteMissing raised
        /// and its Result returned.
        /// </summary>
        public override ISignatureVerifier CreateDefaultHandler(string name)
        {
            LicenseStatusEventArgs args = default(LicenseStatusEventArgs);
            ISignatureVerifier licenseContext = null;
            ILicenseResolver resolver = this.owner.Parent;
            if (resolver != null)
            {
                licenseContext = resolver.LookupKey(name);
            }
            if (licenseContext == null)
            {
                args = new LicenseStatusEventArgs(name);
                this.owner.RaiseRouteMissing(args);
                return args.Result;
            }
            return licenseContext;
        }
    }
}
