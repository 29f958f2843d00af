using evdaro.Settings;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace evdaro.Wpf.Application;

/// <summary>
/// Base application class for apps using IoC
/// </summary>
/// <typeparam name="TSettings"></typeparam>
/// <typeparam name="TConfig"></typeparam>
public abstract class ApplicationHelperIoc<TSettings, TConfig> : ApplicationHelper<TSettings, TConfig>
    where TSettings : ISettingsWithConfig, new()
    where TConfig : IConfig, new()
{
    protected abstract void ConfigureServices();

    /// <summary>
    /// Application IoC container
    /// </summary>
    public IServiceProvider Services { get; private set; }

    /// <summary>
    /// Forwards the name, id, arguments and converter lists to the base.
    /// </summary>
    public ApplicationHelperIoc(string applicationName, string applicationId, string[] commandLineArguments, List<System.Text.Json.Serialization.JsonConverter> settingsConverters = null, List<System.Text.Json.Serialization.JsonConverter> configConverters = null) 
        : base(applicationName, applicationId, commandLineArguments, settingsConverters, configConverters)
    {

    }

    /// <summary>
    /// Hides the base Close, so calling Close on this type saves neither settings nor config.
    /// </summary>
    public virtual void Close()
    {
    }
}
