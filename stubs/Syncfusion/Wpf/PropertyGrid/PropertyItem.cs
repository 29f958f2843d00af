// Stand-in for Syncfusion's PropertyItem: one property of the selected object; Value reads and writes it, converting text to the property's type.
using System.ComponentModel;

namespace Syncfusion.Windows.PropertyGrid;

public class PropertyItem : INotifyPropertyChanged
{
    private readonly object _component;
    private readonly PropertyDescriptor _descriptor;

    public PropertyItem(object component, PropertyDescriptor descriptor)
    {
        _component = component;
        _descriptor = descriptor;
    }

    public string Name => _descriptor.Name;

    public string DisplayName => _descriptor.DisplayName;

    public string Description => _descriptor.Description;

    public Type PropertyType => _descriptor.PropertyType;

    public bool CanWrite => !_descriptor.IsReadOnly;

    public object? Value
    {
        get => _descriptor.GetValue(_component);
        set
        {
            if (value is string text && PropertyType != typeof(string) && PropertyType != typeof(object))
            {
                value = text.Length == 0 && Nullable.GetUnderlyingType(PropertyType) != null ? null : _descriptor.Converter.ConvertFromString(text);
            }
            _descriptor.SetValue(_component, value);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
