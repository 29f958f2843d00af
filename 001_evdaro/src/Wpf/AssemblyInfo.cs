namespace evdaro.Wpf;

public class EnumDisplayTypeConverter : System.ComponentModel.EnumConverter
{
    public EnumDisplayTypeConverter(Type type) : base(type)
    {
    }

    public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string) && value != null)
        {
            var fi = value.GetType().GetField(value.ToString());
            if (fi != null)
            {
                var attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.ComponentModel.DisplayNameAttribute>(fi, false);
                if (attribute != null)
                    return attribute.DisplayName;
                else
                    return value.ToString();
            }
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}


/// <summary>
/// An attribute used to specify the display name for an enum value.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LocalizedEnumDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
{
    public LocalizedEnumDisplayNameAttribute(Type resourceType, Object resourceKey, Type localizationResourceType)
    {
        var rm = new System.Resources.ResourceManager(localizationResourceType);
        var name = $"{resourceType.Name}_{resourceKey}";
        this.DisplayNameValue = rm.GetString(name) ?? $"{resourceKey}";
    }

    public LocalizedEnumDisplayNameAttribute(Object resourceKey, Type localizationResourceType)
    {
        var rm = new System.Resources.ResourceManager(localizationResourceType);
        if (System.Diagnostics.Debugger.IsAttached && resourceKey.GetType() == typeof(string))
        {
            System.Diagnostics.Debugger.Break();
        }
        var name = $"{resourceKey.GetType().Name}_{resourceKey}";
        this.DisplayNameValue = rm.GetString(name) ?? $"{resourceKey}";
    }
}


[AttributeUsage(AttributeTargets.Property)]
public class LocalizedPropertyDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
{
    public LocalizedPropertyDisplayNameAttribute(object resourceKey, Type localizationResourceType)
    {
        var rm = new System.Resources.ResourceManager(localizationResourceType);
        var name = $"{resourceKey}";
        this.DisplayNameValue = rm.GetString(name) ?? $"{resourceKey}";
    }
}



[AttributeUsage(AttributeTargets.Property)]
public class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute
{
    public LocalizedDescriptionAttribute(object resourceKey, Type localizationResourceType)
    {
        var rm = new System.Resources.ResourceManager(localizationResourceType);
        var name = $"{resourceKey}Description";
        this.DescriptionValue = rm.GetString(name) ?? $"{resourceKey}";
    }
}

[AttributeUsage(AttributeTargets.Property)]
public class LocalizedCategoryAttribute : System.ComponentModel.CategoryAttribute
{
    private readonly Type _localizationResourceType;

    public LocalizedCategoryAttribute(string categoryName, Type localizationResourceType) : base(categoryName)
    {
        _localizationResourceType = localizationResourceType;
    }

    protected override string GetLocalizedString(string value)
    {
        if (!value.EndsWith("Category", StringComparison.CurrentCultureIgnoreCase))
        {
            value += "Category";
        }

        var rm = new System.Resources.ResourceManager(_localizationResourceType);
        var key = value as string ?? "";
        value = rm.GetString(key) ?? value ?? "";
        return value;
    }
}


[Serializable]
public class NotifyPropertyChanged : System.ComponentModel.INotifyPropertyChanged
{
    [field: NonSerialized]
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

    public virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); ;
    }
}
