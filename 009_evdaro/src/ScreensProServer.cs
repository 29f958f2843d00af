/// <summary>
/// Checks and reads licence serials, and holds licence records in a signed, encoded container.
/// LicenseValidator parses a serial through License3 and validates only its first item: the
/// signature against the configured product key, then the expiry by UTC date, then each attached
/// package's cache status, stopping at the first failure. License2 is the record type those items
/// are cast to; it exposes its data under its own property names and also under ILicense names that
/// map to differently named fields. LicenseContainer keeps a licence list plus a salt, a cached
/// serialized body and a signature. Every add or remove clears the body and signature, and the
/// signing, verifying and export methods rebuild them. Its nested forwarder turns parser callbacks
/// into container events, and LicenseFactory hands out fresh empty containers.
/// </summary>
internal sealed class LicenseValidator
{
    /// <summary>
    /// When this is null or empty, signed serials fail and unsigned ones can pass. When it is set,
    /// unsigned serials fail and signed ones must verify against it.
    /// </summary>
    private string productKey;

    public string ProductKey {
        get {
            return this.productKey;
        }
        set {
            this.productKey = value;
        }
    }

    public LicenseValidator()
    {
    }

    /// <summary>
    /// Returns true only when the first licence item passes every check. A null serial throws, and
    /// an empty serial skips parsing and falls through to false.
    /// </summary>
    public bool IsValid(string serial)
    {
        if (serial == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(45754), 58226));
        }
        if (serial.Length > 0)
        {
            // Any exception from parsing or validation is swallowed, so a malformed serial gives
            // the same false as one that fails a check.
            try
            {
                License3 license = new License3(new PackageFactory());
                license.Load(serial);
                if (license.LicenseItems.Count > 0)
                {
                    // Only the first item is checked, and any further items in the serial are
                    // ignored. Type and instance are passed as null, so package checks run without
                    // a context.
                    return this.ValidateLicense(license, license.LicenseItems[0], null, null).IsSuccess();
                }
            }
            catch (System.Exception)
            {
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike IsValid, this surfaces failures as exceptions. Parser errors propagate, an empty item
    /// list throws the Code4 exception, and a failed check is thrown by ThrowIfNotOk. The optional
    /// type and instance reach each package's cache check.
    /// </summary>
    public License2 ParseLicense(
      string serial,
      System.Type type = null,
      object instance = null)
    {
        if (serial == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(48520), 62825));
        }
        License3 license = new License3(new PackageFactory());
        license.Load(serial);
        System.Collections.Generic.IList<ILicense> items = license.LicenseItems;
        if (items.Count == 0)
        {
            throw StatusCodes.Code4.ToException((System.Exception)null);
        }
        // The first item must be a License2. Any other ILicense implementation makes this cast
        // throw InvalidCastException before validation runs.
        License2 result = (License2)items[0];
        StatusCodes.ThrowIfNotOk(this.ValidateLicense(license, (ILicense)result, type, instance));
        return result;
    }

    /// <summary>
    /// Runs three checks in order (signature, expiry, then packages) and returns the first failing
    /// status. Code1 comes back only when all of them pass.
    /// </summary>
    private LicenseOutcome ValidateLicense(
      License3 license,
      ILicense item,
      System.Type type = null,
      object instance = null)
    {
        // The signature rule works both ways. A signed serial needs a product key and must verify
        // against it. An unsigned serial is rejected with Code8 whenever a key is configured.
        if (license.HasSignature)
        {
            if (string.IsNullOrEmpty(this.productKey))
            {
                return StatusCodes.Code10;
            }
            SignatureVerifier verifier = new SignatureVerifier();
            // An exception from the verifier is reported as Code8, the same as a mismatch, instead
            // of propagating.
            try
            {
                if (!verifier.Verify(this.productKey, license.Payload, license.RawSignature))
                {
                    return StatusCodes.Code8;
                }
            }
            catch (System.Exception)
            {
                return StatusCodes.Code8;
            }
        }
        else if (!string.IsNullOrEmpty(this.productKey))
        {
            return StatusCodes.Code8;
        }
        // A licence with no expiry date is never rejected by this check.
        if (item.ExpiryDate.HasValue)
        {
            // Both sides are cut to whole UTC days, so a licence expiring on the current UTC day
            // still passes and fails from the next day on. ToUniversalTime treats a value of
            // unspecified kind as local time before converting.
            System.DateTime date = System.DateTime.UtcNow.Date;
            System.DateTime universalTime = item.ExpiryDate.Value.ToUniversalTime();
            if (date > universalTime.Date)
            {
                return StatusCodes.Code9;
            }
        }
        if (item.Extensions.Count > 0)
        {
            // The source is fetched once and shared by every package check in the loop.
            ILicenseSource source = ServiceLocator.Instance.LicenseSource;
            using (System.Collections.Generic.IEnumerator<PackageBase> enumerator = item.Extensions.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    PackageBase current = enumerator.Current;
                    // A package with no description takes the item's product name, which changes
                    // the package stored inside the licence item.
                    if (string.IsNullOrEmpty(current.Description))
                    {
                        current.Description = item.Product;
                    }
                    // Each package reports its cache status against the source and the optional
                    // context. The first unsuccessful outcome ends the loop and is returned as is.
                    ActivationState result = current.GetCacheStatus(source, type, instance);
                    LicenseOutcome outcome = LicenseOutcome.FromResult((PackageBase)current, result, (System.Exception)null);
                    if (!outcome.IsSuccess())
                        return outcome;
                }
            }
        }
        return StatusCodes.Code1;
    }
}
/// <summary>
/// Every constructor reaches Initialize, which creates all the collections, so they start as empty
/// lists rather than null.
/// </summary>
internal class License2 : ILicense
{
    private string product;
    private string licenseKey;
    /// <summary>
    /// The type and instance given at construction. Release and the finalizer clear them together
    /// with the key.
    /// </summary>
    private System.Type contextType;
    private object contextInstance;
    /// <summary>
    /// Set to the UTC time of construction, before the key is null-checked.
    /// </summary>
    private System.DateTime createdAt;
    private System.Nullable<System.DateTime> issueDate;
    private System.Nullable<System.DateTime> expiryDate;
    private System.Nullable<System.DateTime> supportEndDate;
    private string licenseType;
    private System.Nullable<int> seatCount;
    private Babel.Licensing.Licensee licensee;
    private ProductSettings source;
    private System.Collections.Generic.List<string> notes;
    private System.Collections.Generic.List<string> tags;
    private System.Collections.Generic.ICollection<KeyedNode> activations;
    private System.Collections.Generic.ICollection<NameValueNode> limits;
    /// <summary>
    /// Built with a back reference to this licence. HasFeatureOne and HasFeatureTwo search it by
    /// name.
    /// </summary>
    private LicenseEntryCollection entries;

    /// <summary>
    /// Loads the text into a throwaway LicenseContainer and returns its first licence, or null when
    /// the text yields none. Extra licences are dropped, and a first licence that is not a License2
    /// makes the cast throw.
    /// </summary>
    public static License2 FromString(string text)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(46436), 58901));
        }
        LicenseContainer container = new LicenseContainer();
        container.Write(text);
        using (System.Collections.Generic.IEnumerator<ILicense> enumerator = container.ToLicenses().GetEnumerator())
        {
            if (enumerator.MoveNext())
                return (License2)enumerator.Current;
        }
        return (License2)null;
    }

    public string LicenseKey => this.licenseKey;

    public System.DateTime CreatedAt => this.createdAt;

    public bool HasFeatureOne => this.entries.Find(StringDecoder.Decode(StringTable.Get(46303), 57710)) != null;

    public bool HasFeatureTwo => this.entries.Find(StringDecoder.Decode(StringTable.Get(46154), 60540)) != null;

    public string Product2 {
        get => this.product;
        set => this.product = value;
    }

    public System.Nullable<System.DateTime> IssueDate {
        get => this.issueDate;
        set => this.issueDate = value;
    }

    public System.Nullable<System.DateTime> ExpiryDate2 {
        get => this.expiryDate;
        set => this.expiryDate = value;
    }

    public System.Nullable<System.DateTime> SupportEndDate {
        get => this.supportEndDate;
        set => this.supportEndDate = value;
    }

    public string Type {
        get => this.licenseType;
        set => this.licenseType = value;
    }

    public System.Nullable<int> SeatCount {
        get => this.seatCount;
        set => this.seatCount = value;
    }

    public Babel.Licensing.Licensee Licensee {
        get => this.licensee;
        set => this.licensee = value;
    }

    public ProductSettings Source {
        get => this.source;
        set => this.source = value;
    }

    public System.Collections.Generic.ICollection<string> Tags2 => (System.Collections.Generic.ICollection<string>)this.tags;

    public System.Collections.Generic.ICollection<string> Notes => (System.Collections.Generic.ICollection<string>)this.notes;

    public System.Collections.Generic.ICollection<KeyedNode> Activations => this.activations;

    public System.Collections.Generic.ICollection<NameValueNode> Limits => this.limits;

    public System.Collections.Generic.ICollection<PackageBase> Entries => (System.Collections.Generic.ICollection<PackageBase>)this.entries;

    // ILicense under the names that the licence store and builder use.
    string ILicense.Product { get => this.Product2; set => this.Product2 = value; }
    /// <summary>
    /// Several interface names are backed by differently named storage. LicenseVersion reads and
    /// writes SeatCount, LastValidatedDate uses SupportEndDate, Restrictions uses Source,
    /// Signatures uses Activations and Components uses Limits.
    /// </summary>
    System.Nullable<int> ILicense.LicenseVersion { get => this.SeatCount; set => this.SeatCount = value; }
    System.Nullable<System.DateTime> ILicense.ExpiryDate { get => this.ExpiryDate2; set => this.ExpiryDate2 = value; }
    System.Nullable<System.DateTime> ILicense.LastValidatedDate { get => this.SupportEndDate; set => this.SupportEndDate = value; }
    ProductSettings ILicense.Restrictions { get => this.Source; set => this.Source = value; }
    /// <summary>
    /// Features returns the tags list and Tags returns the notes list, so adding through an
    /// interface name changes the public property with the other name.
    /// </summary>
    System.Collections.Generic.ICollection<string> ILicense.Features => this.Tags2;
    System.Collections.Generic.ICollection<string> ILicense.Tags => this.Notes;
    System.Collections.Generic.ICollection<KeyedNode> ILicense.Signatures => this.Activations;
    System.Collections.Generic.ICollection<NameValueNode> ILicense.Components => this.Limits;
    System.Collections.Generic.ICollection<PackageBase> ILicense.Extensions => this.Entries;

    public License2()
      : this(string.Empty, (System.Type)null, (object)null)
    {
    }

    internal License2(string key)
      : this(key, (System.Type)null, (object)null)
    {
    }

    /// <summary>
    /// Every constructor ends here. The parameterless one passes an empty key, and only a null key
    /// is rejected.
    /// </summary>
    internal License2(string key, System.Type type, object instance)
    {
        this.createdAt = System.DateTime.UtcNow;
        if (key == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(46206), 57938));
        }
        this.Initialize(key, type, instance);
    }

    /// <summary>
    /// The finalizer only drops references, giving the same result as Release except that
    /// finalization is not suppressed.
    /// </summary>
    ~License2() => this.ReleaseCore(false);

    /// <summary>
    /// Clears the key and context only; the collections and dates stay, and LicenseKey reads null
    /// afterwards.
    /// </summary>
    public void Release()
    {
        this.ReleaseCore(true);
        System.GC.SuppressFinalize((object)this);
    }

    /// <summary>
    /// The disposing flag is not consulted, so both paths clear the same three fields.
    /// </summary>
    private void ReleaseCore(bool disposing)
    {
        this.licenseKey = (string)null;
        this.contextType = (System.Type)null;
        this.contextInstance = (object)null;
    }

    private void Initialize(string key, System.Type type, object instance)
    {
        this.licenseKey = key;
        this.contextType = type;
        this.contextInstance = instance;
        this.tags = new System.Collections.Generic.List<string>();
        this.notes = new System.Collections.Generic.List<string>();
        this.limits = (System.Collections.Generic.ICollection<NameValueNode>)new System.Collections.Generic.List<NameValueNode>();
        this.activations = (System.Collections.Generic.ICollection<KeyedNode>)new System.Collections.Generic.List<KeyedNode>();
        this.entries = new LicenseEntryCollection(this);
    }

    /// <summary>
    /// Byte length of the random salt each new LicenseContainer starts with. Because it is a
    /// mutable static, changing it affects containers created afterwards.
    /// </summary>
    public static int DefaultSize = 1;
}
/// <summary>
/// The cached body and its signature go stale together, so AddOrUpdate and Remove clear them
/// together.
/// </summary>
internal sealed class LicenseContainer : ILicenseStore, ILicenseSigner, ILicenseIO, ISecretStore
{
    private System.Collections.Generic.List<ILicense> licenses;
    private ISignatureVerifier signer;
    /// <summary>
    /// Read only by ToString, and so by WriteTo and by an empty Export request. It defaults to
    /// Base32.
    /// </summary>
    private ActivationResult5 format;
    private byte[] salt;
    private byte[] signature;
    private byte[] body;
    private System.EventHandler<TypeNameEventArgs> entryRequested;
    private System.EventHandler<LicenseStatusEventArgs> containerRequested;

    public ActivationResult5 Format {
        get {
            return this.format;
        }
        set {
            this.format = value;
        }
    }

    /// <summary>
    /// Lock-free subscription: combine with a snapshot, publish with CompareExchange, and retry if
    /// another thread changed the field in between, so concurrent subscriptions are not lost.
    /// </summary>
    public event System.EventHandler<TypeNameEventArgs> EntryRequested {
        add {
            System.EventHandler<TypeNameEventArgs> eventHandler1 = this.entryRequested;
            System.EventHandler<TypeNameEventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler1;
                System.EventHandler<TypeNameEventArgs> eventHandler3 = (System.EventHandler<TypeNameEventArgs>)System.Delegate.Combine((System.Delegate)eventHandler2, (System.Delegate)value);
                eventHandler1 = System.Threading.Interlocked.CompareExchange<System.EventHandler<TypeNameEventArgs>>(ref this.entryRequested, eventHandler3, eventHandler2);
            }
            while (eventHandler1 != eventHandler2);
        }
        // Removal retries the same way. Removing a handler that is not subscribed leaves the list
        // unchanged.
        remove {
            System.EventHandler<TypeNameEventArgs> eventHandler1 = this.entryRequested;
            System.EventHandler<TypeNameEventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler1;
                System.EventHandler<TypeNameEventArgs> eventHandler3 = (System.EventHandler<TypeNameEventArgs>)System.Delegate.Remove((System.Delegate)eventHandler2, (System.Delegate)value);
                eventHandler1 = System.Threading.Interlocked.CompareExchange<System.EventHandler<TypeNameEventArgs>>(ref this.entryRequested, eventHandler3, eventHandler2);
            }
            while (eventHandler1 != eventHandler2);
        }
    }

    /// <summary>
    /// Uses the same compare-and-swap retry as EntryRequested.
    /// </summary>
    public event System.EventHandler<LicenseStatusEventArgs> ContainerRequested {
        add {
            System.EventHandler<LicenseStatusEventArgs> eventHandler1 = this.containerRequested;
            System.EventHandler<LicenseStatusEventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler1;
                System.EventHandler<LicenseStatusEventArgs> eventHandler3 = (System.EventHandler<LicenseStatusEventArgs>)System.Delegate.Combine((System.Delegate)eventHandler2, (System.Delegate)value);
                eventHandler1 = System.Threading.Interlocked.CompareExchange<System.EventHandler<LicenseStatusEventArgs>>(ref this.containerRequested, eventHandler3, eventHandler2);
            }
            while (eventHandler1 != eventHandler2);
        }
        remove {
            System.EventHandler<LicenseStatusEventArgs> eventHandler1 = this.containerRequested;
            System.EventHandler<LicenseStatusEventArgs> eventHandler2;
            do
            {
                eventHandler2 = eventHandler1;
                System.EventHandler<LicenseStatusEventArgs> eventHandler3 = (System.EventHandler<LicenseStatusEventArgs>)System.Delegate.Remove((System.Delegate)eventHandler2, (System.Delegate)value);
                eventHandler1 = System.Threading.Interlocked.CompareExchange<System.EventHandler<LicenseStatusEventArgs>>(ref this.containerRequested, eventHandler3, eventHandler2);
            }
            while (eventHandler1 != eventHandler2);
        }
    }

    /// <summary>
    /// This form leaves the signer null. It is filled from the first loaded serial or by the Signer
    /// setter, and signing or verifying before then throws from GetSigner.
    /// </summary>
    public LicenseContainer() => this.Initialize((ISignatureVerifier)null);

    public LicenseContainer(ISignatureVerifier verifier)
    {
        if (verifier == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(46103), 60740));
        }
        this.Initialize(verifier);
    }

    private void Initialize(ISignatureVerifier verifier)
    {
        this.licenses = new System.Collections.Generic.List<ILicense>();
        this.signer = verifier;
        // A new container starts with DefaultSize random salt bytes and Base32 output.
        this.salt = CommonHelpers.CreateRandomBytes(License2.DefaultSize);
        this.format = ActivationResult5.Base32;
    }

    public string Read(string text) => this.Export(text);

    private void OnEntryRequested(TypeNameEventArgs e)
    {
        // Copying to a local before the null check means a handler removed on another thread
        // cannot cause a null call between the check and the invoke.
        System.EventHandler<TypeNameEventArgs> handler = this.entryRequested;
        if (handler != null)
        {
            handler((object)this, e);
        }
    }

    internal void RaiseEntryRequested(TypeNameEventArgs e) => this.OnEntryRequested(e);

    private void OnContainerRequested(LicenseStatusEventArgs e)
    {
        System.EventHandler<LicenseStatusEventArgs> handler = this.containerRequested;
        if (handler != null)
        {
            handler((object)this, e);
        }
    }

    internal void RaiseContainerRequested(LicenseStatusEventArgs e) => this.OnContainerRequested(e);

    /// <summary>
    /// An empty name means "use the Format property". Any other name is lowercased and must match
    /// one of two codec names, or ArgumentException is thrown. Either way the licences are
    /// serialized again, which also refreshes the cached body.
    /// </summary>
    public string Export(string text)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(47062), 59696));
        }
        if (text == string.Empty)
        {
            return this.ToString();
        }
        BaseCodec codec = (BaseCodec)null;
        byte[] packed;
        string encoding = text.ToLowerInvariant();
        if (encoding == StringDecoder.Decode(StringTable.Get(47073), 60825))
        {
            codec = (BaseCodec)new Base32Codec();
        }
        else if (encoding == StringDecoder.Decode(StringTable.Get(46988), 61458))
        {
            codec = (BaseCodec)new Ascii85Codec();
        }
        else
        {
            throw new System.ArgumentException(StringDecoder.Decode(StringTable.Get(47004), 61664));
        }
        // Serialization runs only after a codec is chosen, so an unknown name throws before any
        // work is done.
        packed = this.GetPacked();
        return codec.Encode(packed);
    }

    /// <summary>
    /// Serializes afresh on every call. Format Ascii85 picks that codec, and any other value falls
    /// back to Base32.
    /// </summary>
    public override string ToString()
    {
        byte[] packed = this.GetPacked();
        if (this.Format == ActivationResult5.Ascii85)
        {
            return new Ascii85Codec().Encode(packed);
        }
        return new Base32Codec().Encode(packed);
    }

    public ISignatureVerifier Signer {
        get => this.signer;
        set => this.signer = value;
    }

    ISignatureVerifier ILicenseStore.Settings {
        get => this.Signer;
        set => this.Signer = value;
    }

    /// <summary>
    /// Returns the internal list itself. A caller who changes it skips the body and signature reset
    /// that AddOrUpdate and Remove perform.
    /// </summary>
    public System.Collections.Generic.IEnumerable<ILicense> ToLicenses() => (System.Collections.Generic.IEnumerable<ILicense>)this.licenses;

    /// <summary>
    /// Reads the whole stream as text and loads it. Disposing the StreamReader also closes the
    /// given stream.
    /// </summary>
    public void SaveTo(System.IO.Stream stream)
    {
        if (stream == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(46939), 57372));
        }
        using (System.IO.StreamReader streamReader = new System.IO.StreamReader(stream))
        {
            this.LoadFromReader((System.IO.TextReader)streamReader);
        }
    }

    /// <summary>
    /// Replaces the list, body and signature with the parsed ones. An existing signer is kept;
    /// otherwise the one the parser produced is adopted.
    /// </summary>
    public void LoadFromReader(System.IO.TextReader reader)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(46885), 58581));
        }
        string end = reader.ReadToEnd();
        // Parser callbacks go through EventForwarder, so EntryRequested and ContainerRequested
        // subscribers can supply packages and verifiers during parsing.
        License3 license = new License3(new LicenseContainer.EventForwarder(this));
        // The parser is given this container's current salt length, so GenerateSalt or SetSalt
        // before loading changes what it receives.
        license.HeaderLength = this.salt.Length;
        license.Load(end);
        this.licenses = new System.Collections.Generic.List<ILicense>((System.Collections.Generic.IEnumerable<ILicense>)license.LicenseItems);
        if (this.signer == null)
            this.signer = license.Component;
        this.body = license.Payload;
        this.signature = license.RawSignature;
    }

    /// <summary>
    /// Does the same as LoadFromReader but takes the text directly. The container's own salt is
    /// kept, not taken from the input.
    /// </summary>
    public void Write(string text)
    {
        License3 license = new License3(new LicenseContainer.EventForwarder(this));
        license.HeaderLength = this.salt.Length;
        license.Load(text);
        this.licenses = new System.Collections.Generic.List<ILicense>((System.Collections.Generic.IEnumerable<ILicense>)license.LicenseItems);
        if (this.signer == null)
            this.signer = license.Component;
        this.body = license.Payload;
        this.signature = license.RawSignature;
    }

    /// <summary>
    /// Writes ToString's output as UTF-8. The writer is flushed but not disposed, so the caller's
    /// stream stays open.
    /// </summary>
    public void LoadFrom(System.IO.Stream stream)
    {
        if (stream == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(45426), 59009));
        }
        System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(stream, System.Text.Encoding.UTF8);
        this.WriteTo((System.IO.TextWriter)streamWriter);
        streamWriter.Flush();
    }

    public void WriteTo(System.IO.TextWriter writer)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(45350), 62676));
        }
        writer.Write(this.ToString());
    }

    /// <summary>
    /// A size of zero is allowed and gives an empty salt; only negative sizes throw.
    /// </summary>
    public void GenerateSalt(int size)
    {
        if (size < 0)
        {
            throw new System.ArgumentOutOfRangeException(StringDecoder.Decode(StringTable.Get(45283), 59063));
        }
        this.salt = CommonHelpers.CreateRandomBytes(size);
    }

    /// <summary>
    /// Stores the caller's array itself, so later changes to that array show up in serialization.
    /// </summary>
    public void SetSalt(byte[] value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(45209), 59735));
        }
        this.salt = value;
    }

    /// <summary>
    /// A matched licence is replaced in place and keeps its position; otherwise it is appended.
    /// Either way the cached body and signature are cleared, so the next Clear signs the current
    /// contents.
    /// </summary>
    public void AddOrUpdate(ILicense license)
    {
        if (license == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(45178), 59821));
        }
        int index = this.IndexOf(license);
        if (index == -1)
        {
            this.licenses.Add(license);
        }
        else
        {
            this.licenses[index] = license;
        }
        this.ResetSignature();
    }

    /// <summary>
    /// Returns false without touching the cache when nothing matches.
    /// </summary>
    public bool Remove(ILicense license)
    {
        if (license == null)
        {
            throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(45098), 61292));
        }
        int index = this.IndexOf(license);
        if (index == -1)
        {
            return false;
        }
        this.licenses.RemoveAt(index);
        this.ResetSignature();
        return true;
    }

    /// <summary>
    /// Signs the current body and stores the result as the signature. A missing signer throws
    /// InvalidOperationException directly, while a signing failure is wrapped in one with the
    /// original exception as inner.
    /// </summary>
    public void Clear()
    {
        ISignatureVerifier verifier = this.GetSigner();
        byte[] data = this.GetBody();
        try
        {
            this.signature = verifier.Sign(data);
        }
        catch (System.Exception ex)
        {
            throw new System.InvalidOperationException(StringDecoder.Decode(StringTable.Get(46026), 58744), ex);
        }
    }

    /// <summary>
    /// Checks the body against the stored signature. After AddOrUpdate or Remove the signature is
    /// null until Clear runs again.
    /// </summary>
    public bool IsEmpty()
    {
        ISignatureVerifier verifier = this.GetSigner();
        byte[] data = this.GetBody();
        return verifier.Verify(data, this.signature);
    }

    private ISignatureVerifier GetSigner()
    {
        if (this.signer == null)
        {
            throw new System.InvalidOperationException(StringDecoder.Decode(StringTable.Get(45889), 60374));
        }
        return this.signer;
    }

    private void ResetSignature()
    {
        this.body = (byte[])null;
        this.signature = (byte[])null;
    }

    /// <summary>
    /// Tries List.IndexOf (which uses Equals) first, then the first licence with the same product
    /// name. Example: for a list [A with product "X", B with product "Y"], a new object with
    /// product "Y" gets index 1. A null product skips the name fallback.
    /// </summary>
    private int IndexOf(ILicense license)
    {
        if (license == null)
            return -1;
        int num = this.licenses.IndexOf(license);
        if (num == -1 && license.Product != null)
        {
            for (int index = 0; index < this.licenses.Count; index++)
            {
                if (this.licenses[index].Product == license.Product)
                {
                    return index;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Serializes only when no body is cached. The result is reused until ResetSignature clears it
    /// or GetPacked overwrites it.
    /// </summary>
    private byte[] GetBody()
    {
        if (this.body == null)
        {
            LicenseFile file = new LicenseFile();
            file.Prefix = this.salt;
            file.Root = this.Signer;
            file.Serialize(this.licenses);
            this.body = file.Body;
        }
        return this.body;
    }

    /// <summary>
    /// Always serializes fresh, including the current signature, which may be null, and replaces
    /// the cached body with the new bytes.
    /// </summary>
    private byte[] GetPacked()
    {
        LicenseFile file = new LicenseFile();
        file.Prefix = this.salt;
        file.Signature = this.signature;
        file.Root = this.Signer;
        file.Serialize(this.licenses);
        this.body = file.Body;
        return file.Packed;
    }

    /// <summary>
    /// Bridges the parser's factory callbacks to container events. A handler fills Context or
    /// Result on the args, and whatever is there after all handlers run is returned.
    /// </summary>
    private sealed class EventForwarder : PackageFactory, ILicenseFinderEx, ILicenseResolver, ILicenseLookup, ILicenseFinder
    {
        private LicenseContainer container;

        public EventForwarder(LicenseContainer owner)
        {
            if (owner == null)
            {
                throw new System.ArgumentNullException(StringDecoder.Decode(StringTable.Get(46360), 60844));
            }
            this.container = owner;
        }

        /// <summary>
        /// The key argument is ignored; lookup uses the name alone.
        /// </summary>
        public PackageBase FindLicenseByKey(string name, string key) => this.FindLicense(name);

        public override PackageBase CreateDefaultPackage(string name)
        {
            TypeNameEventArgs args = new TypeNameEventArgs(name);
            this.container.RaiseEntryRequested(args);
            return args.Context;
        }

        public override ISignatureVerifier CreateDefaultHandler(string name)
        {
            LicenseStatusEventArgs args = new LicenseStatusEventArgs(name);
            this.container.RaiseContainerRequested(args);
            return args.Result;
        }
    }
}
/// <summary>
/// Each call returns a new empty container with a null signer and a fresh random salt.
/// </summary>
internal sealed class LicenseFactory : IFactory<License2>, ILicenseProvider
{
    public ILicenseStore GetLicenseStore() => (ILicenseStore)new LicenseContainer();
}
