using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Provides file-backed licensing, optionally preferring an embedded license resource.
/// </summary>
internal class ResourceLicenseProvider : IAsyncLicenseResolver, ILicenseResolverBase
{
    /// <summary>
    /// Occurs when an existing file is about to be used as the license source. Setting <see cref="FileCheckEventArgs.Cancel"/> skips that file.
    /// </summary>
    public event EventHandler<FileCheckEventArgs> FileResolving;

    /// <summary>
    /// Resolver handed to the license loader.
    /// </summary>
    private ILicenseResolver fileSearch;
    /// <summary>
    /// Directories searched for the license file.
    /// </summary>
    private string[] fullPaths;
    /// <summary>
    /// Direct license file path.
    /// </summary>
    private string defaultFullLicenseName;
    /// <summary>
    /// Environment variable override name.
    /// </summary>
    private string environmentLicenseVariable;
    /// <summary>
    /// Verifier handed to the license loader.
    /// </summary>
    private ISignatureVerifier contextResolver;
    /// <summary>
    /// Backing field for <see cref="RetryCount"/>.
    /// </summary>
    private int retries = 5;
    /// <summary>
    /// Backing field for <see cref="RetryDelay"/>.
    /// </summary>
    private int milliseconds = 100;

    /// <summary>
    /// Gets or sets the directories searched for the license file.
    /// </summary>
    public string[] SearchPaths
    {
        get
        {
            return fullPaths;
        }
        set
        {
            this.fullPaths = value;
        }
    }

    /// <summary>
    /// Gets or sets the direct license file path.
    /// </summary>
    public string DirectFilePath
    {
        get
        {
            return defaultFullLicenseName;
        }
        set
        {
            this.defaultFullLicenseName = value;
        }
    }

    /// <summary>
    /// Gets or sets the environment variable that can override the license source.
    /// </summary>
    /// <remarks>
    /// The variable may hold either a license file path or the license text itself.
    /// </remarks>
    public string EnvironmentVariable
    {
        get
        {
            return environmentLicenseVariable;
        }
        set
        {
            this.environmentLicenseVariable = value;
        }
    }

    /// <summary>
    /// Gets or sets the number of attempts made when reading the license fails with an I/O error.
    /// </summary>
    /// <remarks>
    /// Values less than one behave as one attempt.
    /// </remarks>
    public int RetryCount
    {
        get
        {
            return retries;
        }
        set
        {
            this.retries = value;
        }
    }

    /// <summary>
    /// Gets or sets the number of milliseconds to wait between read attempts.
    /// </summary>
    /// <remarks>
    /// A non-positive value retries immediately.
    /// </remarks>
    public int RetryDelay
    {
        get
        {
            return milliseconds;
        }
        set
        {
            this.milliseconds = value;
        }
    }

    /// <summary>
    /// Gets or sets the resolver handed to the license loader.
    /// </summary>
    public ILicenseResolver ServiceProvider
    {
        get
        {
            return fileSearch;
        }
        set
        {
            this.fileSearch = value;
        }
    }

    /// <summary>
    /// Gets or sets the verifier handed to the license loader.
    /// </summary>
    public ISignatureVerifier ContextResolver
    {
        get
        {
            return contextResolver;
        }
        set
        {
            this.contextResolver = value;
        }
    }

    public ResourceLicenseProvider()
    {
    }

    public ResourceLicenseProvider(ILicenseResolver fileSearch)
    {
        if (fileSearch == null)
            throw new ArgumentNullException(nameof(fileSearch));

        this.fileSearch = fileSearch;
    }

    /// <summary>
    /// Resolves a license for the given type.
    /// </summary>
    /// <param name="listSource">The license source.</param>
    /// <param name="type">The licensed type.</param>
    /// <param name="instance">The optional licensed instance.</param>
    /// <returns>
    /// The loaded license, or <see langword="null"/> when no source produced one.
    /// </returns>
    /// <remarks>
    /// The value stored in the license source is tried first; if it yields no license, the license text is read from the
    /// embedded resource, the direct file, the environment variable or the search directories. Any failure is rethrown as a <see cref="LicenseException"/>.
    /// </remarks>
    public virtual ILicense GetLicense(ILicenseSource listSource, Type type, object instance)
    {
        ILicense license = null;
        try
        {
            // Optional explicit source from configuration.
            string value = listSource.GetValue(type);
            // A stored value that fails to produce a license falls through to the default sources
            // rather than failing.
            if (value != null)
            {
                license = LoadLicense(value, listSource, type, instance);
            }

            // Try the default source only if the optional source was absent or invalid.
            if (license == null)
            {
                value = ReadLicense(listSource, type);
                if (value != null)
                {
                    license = LoadLicense(value, listSource, type, instance);
                }
            }

            // Only a value that produced a license is written back, so later lookups use it first.
            if (license != null)
            {
                listSource.SetValue(type, value);
            }
        }
        catch (Exception ex)
        {
            // LicenseExceptions pass through unchanged; anything else, including the aggregated
            // read errors, is wrapped so callers see one exception type.
            if (ex is LicenseException)
                throw;
            throw new LicenseException(type, instance, ex.Message, ex);
        }

        return license;
    }

    /// <summary>
    /// Resolves a license for the given type asynchronously.
    /// </summary>
    public virtual async Task<ILicense> GetLicenseAsync(ILicenseSource listSource, Type type, object instance, CancellationToken cancellationToken = default)
    {
        ILicense license = null;
        try
        {
            // Optional explicit source from configuration.
            string value = listSource.GetValue(type);
            // Same order and write-back rules as GetLicense; only the read of the default source
            // is asynchronous.
            if (value != null)
            {
                license = LoadLicense(value, listSource, type, instance);
            }

            // Try the default source only if the optional source was absent or invalid.
            if (license == null)
            {
                value = await ReadLicenseAsync(listSource, type, cancellationToken);
                if (value != null)
                {
                    license = LoadLicense(value, listSource, type, instance);
                }
            }

            if (license != null)
            {
                listSource.SetValue(type, value);
            }
        }
        catch (Exception ex)
        {
            if (ex is LicenseException)
                throw;
            throw new LicenseException(type, instance, ex.Message, ex);
        }

        return license;
    }

    /// <summary>
    /// Creates a license from the given license text or path.
    /// </summary>
    /// <param name="source">License text or path.</param>
    /// <param name="listSource">The license source.</param>
    /// <param name="type">The licensed type.</param>
    /// <param name="instance">The optional licensed instance.</param>
    /// <returns>
    /// The license created by the resolver for <paramref name="source"/>.
    /// </returns>
    protected virtual ILicense LoadLicense(string source, ILicenseSource listSource, Type type, object instance)
    {
        return CreateLicenseManager(source).Process(source, listSource, type, instance);
    }

    /// <summary>
    /// Raises the optional <see cref="FileResolving"/> event.
    /// </summary>
    /// <param name="e">Event args carrying the source path and a cancel flag.</param>
    protected virtual void OnFileResolving(FileCheckEventArgs e)
    {
        var handler = FileResolving;
        if (handler != null) handler(this, e);
    }

    /// <summary>
    /// A new resolver is created per source, receiving the currently configured resolver and
    /// verifier each time.
    /// </summary>
    private LicenseResolver CreateLicenseManager(string source)
    {
        LicenseResolver manager = LicenseResolver.Create(source);
        manager.Resolver = ServiceProvider;
        manager.Settings = ContextResolver;
        return manager;
    }

    private string ReadLicense(ILicenseSource listSource, Type type)
    {
        // At least one attempt is made; with the defaults of 5 and 100 ms, up to 5 reads with four
        // 100 ms pauses between them.
        int count = Math.Max(RetryCount, 1);
        List<Exception> exceptions = new List<Exception>();
        for (int i = 0; i < count; ++i)
        {
            try
            {
                using (Stream stream = GetResourceStreamWithRetry(listSource, type))
                {
                    return new StreamReader(stream).ReadToEnd();
                }
            }
            catch (FileNotFoundException)
            {
                throw;
            }
            catch (IOException ex)
            {
                exceptions.Add(ex);

                int retryDelay = RetryDelay;
                // No wait follows the final attempt, and a non-positive delay retries at once.
                if (i < count - 1 && retryDelay > 0)
                {
                    Thread.Sleep(retryDelay);
                }
            }
        }

        // Reached only after every attempt failed with an I/O error; all of them are kept as inner
        // exceptions.
        throw new AggregateException($"Unable to read the license file after '{count}' attempts.", exceptions);
    }

    private async Task<string> ReadLicenseAsync(ILicenseSource listSource, Type type, CancellationToken cancellationToken)
    {
        int count = Math.Max(RetryCount, 1);
        List<Exception> exceptions = new List<Exception>();
        for (int i = 0; i < count; ++i)
        {
            try
            {
                using (Stream stream = GetResourceStreamWithRetry(listSource, type))
                {
                    return await new StreamReader(stream).ReadToEndAsync();
                }
            }
            catch (FileNotFoundException)
            {
                throw;
            }
            catch (IOException ex)
            {
                exceptions.Add(ex);

                int retryDelay = RetryDelay;
                if (i < count - 1 && retryDelay > 0)
                {
                    // Cancellation can interrupt the wait between attempts with a
                    // TaskCanceledException.
                    await Task.Delay(retryDelay, cancellationToken);
                }
            }

            // Also checked after a failed attempt when no delay ran, so cancellation stops the
            // loop between attempts.
            cancellationToken.ThrowIfCancellationRequested();
        }

        throw new AggregateException($"Unable to read the license file after '{count}' attempts.", exceptions);
    }

    /// <summary>
    /// Lookup order is resource, direct file, environment variable, then search directories; the
    /// first usable source wins. Throws FileNotFoundException when none is found, which the read
    /// loops do not retry.
    /// </summary>
    private Stream GetResourceStreamWithRetry(ILicenseSource listSource, Type type)
    {
        // The embedded resource is named after the type's full name plus ".lic", so it is found
        // before any file and no FileResolving event is raised for it.
        Stream stream = type.Assembly.GetManifestResourceStream(type.FullName + ".lic");
        if (stream != null) return stream;

        string path = DirectFilePath;
        if (GetResolvedLicenseStatus(path) == 1)
        {
            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        string variable = EnvironmentVariable;
        if (!string.IsNullOrEmpty(variable))
        {
            string value = Environment.GetEnvironmentVariable(variable);
            // A value naming an existing file is read as a file; a file rejected by a handler (-1)
            // is never reinterpreted as license text.
            int resolution = GetResolvedLicenseStatus(value);
            if (resolution == 1)
            {
                return new FileStream(value, FileMode.Open, FileAccess.Read, FileShare.Read);
            }

            // Only when no file exists is the value itself tested as license text; it is then read
            // as UTF-8.
            if (resolution == 0 && IsLicenseText(value))
            {
                return new MemoryStream(Encoding.UTF8.GetBytes(value));
            }
        }

        List<string> paths = new List<string>();
        if (SearchPaths != null)
            paths.AddRange(SearchPaths);

        if (listSource != null)
        {
            ITypeResolutionService service = (ITypeResolutionService)listSource.GetService(typeof(ITypeResolutionService));
            if (service != null)
            {
                string resolvedPath = service.GetPathOfAssembly(type.Assembly.GetName());
                if (resolvedPath != null && resolvedPath.Length > 0)
                    paths.Add(Path.GetDirectoryName(resolvedPath));
            }
        }

        // The module's own directory is added last, so configured search paths and the
        // designer-resolved path take priority.
        string module = type.Module.FullyQualifiedName;
        if (module != null)
        {
            string directory = Path.GetDirectoryName(module);
            if (directory != null && directory.Length > 0)
                paths.Add(directory);
        }

        Exception last = null;
        string file = type.Assembly.GetName().Name;
        foreach (string item in paths)
        {
            try
            {
                // The assembly's simple name is the base file name, so an assembly "Foo" is probed
                // as "Foo.lic", "Foo.dll" and "Foo.licx" in that order within each directory.
                string combined = Path.Combine(item, file);
                string resolvedPath;
                string[] extensions = new string[]
                {
                    ".lic",
                    ".dll",
                    ".licx"
                };

                for (int i = 0; i < extensions.Length; ++i)
                {
                    resolvedPath = combined + extensions[i];
                    if (GetResolvedLicenseStatus(resolvedPath) == 1)
                    {
                        return new FileStream(resolvedPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    }
                }
            }
            catch (Exception ex)
            {
                last = ex;
            }
        }

        throw new FileNotFoundException("Cannot find the license file.", last);
    }

    // Whether the value looks like license text rather than a path.
    private static bool IsLicenseText(string value)
    {
        // Null and empty values never count as license text.
        if (string.IsNullOrEmpty(value)) return false;
        if (LicenseResolver.HasSchemeMarker(value)) return true;
        return Ascii85Codec.IsValidString(value) || Base32Codec.IsValidText(value);
    }

    // 0: no such file, -1: file rejected by a handler, 1: file usable.
    private int GetResolvedLicenseStatus(string path)
    {
        // A missing or empty path counts as "no file", letting the caller fall back to treating
        // the value as text.
        if (string.IsNullOrEmpty(path)) return 0;
        if (!File.Exists(path)) return 0;

        FileCheckEventArgs args = new FileCheckEventArgs(path);
        OnFileResolving(args);
        // A handler's cancel turns an existing file into -1, which callers treat as unusable.
        if (args.Cancel) return -1;
        return 1;
    }
}
