/*
 * Turns each license entry held by the registered license logger into a JSON object and adds the
 * list of these objects to the output node. Collect resolves the logger and stores it in a field.
 * CollectEntries then walks the logger's registries, and CollectLicense writes the license fields
 * plus optional licensee, restriction, add-on, signature and component sections. When the report
 * configuration allows it, CollectProperties appends per-item counter properties, filtered by item
 * name and configured tags. Watchers attached to each add-on, signature or component are suspended
 * while it is read and resumed in a finally block.
 */
using System.Text.Json.Nodes;
using System;
using System.Collections.Generic;

internal sealed class DeviceInfoCollector : DiagnosticCollector
{
    /// <summary>
    /// Report settings from the constructor: IsActive and IsCompact gate property collection, and
    /// Tags filters which counters are written.
    /// </summary>
    private ReportConfig reportConfig;
    /// <summary>
    /// Set by Collect just before CollectEntries runs, because CollectEntries reads it and would
    /// fail if called first.
    /// </summary>
    private ILicenseLogger licenseLogger;

    public DeviceInfoCollector(JsonObject output, ReportConfig configuration)
        : base(output)
    {
        reportConfig = configuration;
    }

    public override void Collect()
    {
        // A direct cast is used, so a missing service gives null and the method returns without
        // writing anything, but a service of another type would throw here.
        var logger = (ILicenseLogger)ServiceLocator.Instance.GetService(typeof(ILicenseLogger));

        if (logger == null)
        {
            return;
        }

        licenseLogger = logger;

        var licenses = new List<JsonObject>();

        CollectEntries(licenses);

        // The list is handed on even when it is empty.
        OutputNode.Add(StringDecoder.Decode(StringTable.Get(36284), 60480), licenses);
    }

    private void CollectEntries(List<JsonObject> list)
    {
        foreach (var registry in licenseLogger.Entries)
        {
            var value = new JsonObject();

            // A failure in one registry is recorded through AddException and that registry's
            // object is left out, so the remaining registries are still reported.
            try
            {
                CollectLicense(value, registry);
                list.Add(value);
            }
            catch (Exception exception)
            {
                AddException(exception);
            }
        }
    }

    private void CollectLicense(JsonObject info, MappingRegistry registry)
    {
        // A registry without a context returns here, yet CollectEntries still adds the empty
        // object it created for it.
        if (registry.Context == null)
            return;

        var license = registry.Context;

        info.AddText(StringDecoder.Decode(StringTable.Get(35001), 59021), license.Product);
        info.AddText(StringDecoder.Decode(StringTable.Get(36069), 57590), license.Type);
        info.AddVersion(StringDecoder.Decode(StringTable.Get(37644), 63561), license.LicenseVersion);
        info.AddValue(StringDecoder.Decode(StringTable.Get(37832), 57594), license.IssueDate);
        info.AddValue(StringDecoder.Decode(StringTable.Get(37817), 61553), license.ExpiryDate);

        var features = license.Features;

        // Null and empty feature collections are both skipped, so no empty features section is
        // written.
        if (features != null && features.Count != 0)
        {
            var featureList = new DiagnosticInfoList();

            foreach (var feature in features)
            {
                featureList.Add(feature);
            }

            info.Add(StringDecoder.Decode(StringTable.Get(42852), 62567), featureList);
        }

        var licensee = license.Licensee;

        if (licensee != null)
        {
            var licenseeInfo = new JsonObject();

            licenseeInfo.AddValue(StringDecoder.Decode(StringTable.Get(35001), 59021), licensee.Id);
            licenseeInfo.AddValue("name", licensee.Name);
            licenseeInfo.AddValue(StringDecoder.Decode(StringTable.Get(42695), 60602), licensee.Company);
            licenseeInfo.AddValue(StringDecoder.Decode(StringTable.Get(42763), 62579), licensee.Email);

            info.Add("licensee", licenseeInfo);
        }

        var settings = license.Restrictions;

        if (settings != null)
        {
            var product = new JsonObject();

            product.AddValue(StringDecoder.Decode(StringTable.Get(35001), 59021), settings.ProductId);
            product.AddValue("name", settings.Name);
            product.AddValue(StringDecoder.Decode(StringTable.Get(46319), 58227), settings.ProductCompany);

            info.Add(StringDecoder.Decode(StringTable.Get(46114), 61514), product);
        }

        var extensions = license.Extensions;

        if (extensions.Count != 0)
        {
            List<JsonObject> packages = new List<JsonObject>();

            foreach (var package in extensions)
            {
                var p = new JsonObject();

                // Watchers are suspended before the package is read, and the finally block resumes
                // them even if a field read or property collection throws. Only items that are
                // PackageWatcher instances are affected.
                SuspendWatchers(package.Observers);

                try
                {
                    p.AddValue(StringDecoder.Decode(StringTable.Get(35001), 59021), package.Description);
                    p.Add("name", package.Name);
                    p.AddValue(StringDecoder.Decode(StringTable.Get(37817), 61553), package.LastBuilt);

                    // Add-on properties come from the registry's Overrides and are included only
                    // when IsActive is set.
                    if (reportConfig.IsActive)
                    {
                        CollectProperties(p, package.Name, registry.Overrides);
                    }
                }
                finally
                {
                    ResumeWatchers(package.Observers);
                }

                packages.Add(p);
            }

            if (packages.Count != 0)
            {
                info.Add("addOns", packages);
            }
        }

        var signatures = license.Signatures;

        if (signatures != null && signatures.Count != 0)
        {
            var nodes = new List<JsonObject>();

            foreach (var node in signatures)
            {
                var p = new JsonObject();

                SuspendWatchers(node.Children);

                try
                {
                    p.AddValue(StringDecoder.Decode(StringTable.Get(35001), 59021), node.Title);
                    p.Add("name", node.Name);
                    p.AddValue(StringDecoder.Decode(StringTable.Get(37817), 61553), node.ExpiresAt);

                    // Signature properties use the registry's Entries dictionary and are also
                    // gated by IsActive.
                    if (reportConfig.IsActive)
                    {
                        CollectProperties(p, node.Name, registry.Entries);
                    }
                }
                finally
                {
                    ResumeWatchers(node.Children);
                }

                nodes.Add(p);
            }

            if (nodes.Count != 0)
            {
                info.Add(StringDecoder.Decode(StringTable.Get(84538), 58489), nodes);
            }
        }

        var components = license.Components;

        if (components != null && components.Count != 0)
        {
            var services = new DiagnosticInfoList();

            foreach (var client in components)
            {
                var p = new JsonObject();

                SuspendWatchers(client.Children);

                try
                {
                    p.AddValue(StringDecoder.Decode(StringTable.Get(35001), 59021), client.Tag);
                    p.Add("name", client.Name);
                    // The component value passes through CommonHelpers.TruncateText with 12 before
                    // it is stored as the version.
                    p.Add("version", CommonHelpers.TruncateText(client.Value, 12));

                    // Unlike add-ons and signatures, components are gated by IsCompact and read
                    // counters from the registry's Aliases.
                    if (reportConfig.IsCompact)
                    {
                        CollectProperties(p, client.Name, registry.Aliases);
                    }
                }
                finally
                {
                    ResumeWatchers(client.Children);
                }

                services.Add(p);
            }

            if (services.Count != 0)
            {
                info.Add("softwareServices", services);
            }
        }
    }

    /// <summary>
    /// Adds a properties array of the counters whose key scope equals the item name, and returns at
    /// once on an empty dictionary. Configured tags are copied into a local list, and when that
    /// list is non-empty only keys whose label it contains pass. With tags {"a"}, for item "X" a
    /// counter keyed (Scope "X", Label "b") is skipped while (Scope "X", Label "a") is written.
    /// Nothing is added when no counter matches.
    /// </summary>
    private void CollectProperties(JsonObject info, string name, IDictionary<CounterKey, Counter> counters)
    {
        if (counters.Count == 0)
        {
            return;
        }

        var tags = new List<string>();

        if (reportConfig.Tags != null)
        {
            tags.AddRange(reportConfig.Tags);
        }

        var list = new List<JsonObject>();

        foreach (var pair in counters)
        {
            var key = pair.Key;

            // Scope is compared with ordinary string equality, so the match with the item name is
            // case-sensitive.
            if (key.Scope != name)
            {
                continue;
            }

            if (tags.Count != 0 && !tags.Contains(key.Label))
            {
                continue;
            }

            var counter = pair.Value;

            var d = new JsonObject();

            AddCounter(d, counter);
            list.Add(d);
        }

        if (list.Count != 0)
        {
            info.Add("properties", list);
        }
    }

    /// <summary>
    /// Writes five counter fields: the name, first and last seen, duration and count.
    /// </summary>
    private void AddCounter(JsonObject info, Counter counter)
    {
        info.Add(StringDecoder.Decode(StringTable.Get(91122), 57851), counter.Name);
        info.Add(StringDecoder.Decode(StringTable.Get(90800), 58603), counter.FirstSeen);
        info.AddValue(StringDecoder.Decode(StringTable.Get(90769), 59233), counter.LastSeen);
        info.AddValue(StringDecoder.Decode(StringTable.Get(90832), 63455), counter.Duration);
        info.Add(StringDecoder.Decode(StringTable.Get(90871), 57498), counter.Count);
    }

    /// <summary>
    /// Calls Suspend on every PackageWatcher in the sequence and ignores other updater types.
    /// ResumeWatchers mirrors this and should receive the same sequence afterwards.
    /// </summary>
    private void SuspendWatchers(IEnumerable<ILicenseUpdater> updaters)
    {
        foreach (var updater in updaters)
        {
            if (updater is PackageWatcher watcher)
            {
                watcher.Suspend();
            }
        }
    }

    private void ResumeWatchers(IEnumerable<ILicenseUpdater> updaters)
    {
        foreach (var updater in updaters)
        {
            if (updater is PackageWatcher watcher)
            {
                watcher.Resume();
            }
        }
    }
}
