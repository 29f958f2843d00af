/*
 * Custom PropertyGrid editors. Each holds the single control produced by its latest Create call,
 * and Attach then binds that control two-way to the PropertyItem's Value. Converters translate
 * between the property's type and the control's value. Attach relies on Create having run first,
 * since it dereferences the stored control. Read-only properties get a disabled control.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using evdaro.Competition;
using evdaro.Wpf.Converters;
using Syncfusion.Windows.PropertyGrid;
using Syncfusion.Windows.Shared;

namespace evdaro.Extensions;

/// <summary>
/// Edits a Competition.Time as text, formatted and parsed by TimeValueConverter to thousandths of a
/// second.
/// </summary>
internal class CompetitionTimeEditor : ITypeEditor
{
    private TextBox? _textBox;

    public void Attach(PropertyViewItem property, PropertyItem info)
    {
        // Binding validation errors from the converter or from the source are shown on the text
        // box, and the source updates only when focus is lost.
        var binding = new Binding("Value")
        {
            Mode = BindingMode.TwoWay,
            Source = info,
            ValidatesOnExceptions = true,
            ValidatesOnDataErrors = true,
            UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
            Converter = new TimeValueConverter
            {
                Precision = Precision.Thousandths,
            },
        };

        // A null _textBox here, meaning Create was not called first, throws.
        BindingOperations.SetBinding(_textBox!,  TextBox.TextProperty, binding);

        if (!info.CanWrite)
        {
            _textBox!.IsEnabled = false;
        }
    }

    public object Create(System.Reflection.PropertyInfo PropertyInfo)
    {
        return Create();
    }

    private object Create()
    {
        _textBox = new TextBox
        {
            BorderThickness = new Thickness(0),
        };

        return _textBox;
    }

    public object Create(PropertyDescriptor PropertyDescriptor)
    {
        return Create();
    }

    /// <summary>
    /// Does nothing, so the binding set in Attach remains on the text box.
    /// </summary>
    public void Detach(PropertyViewItem property)
    {
    }

    /// <summary>
    /// Returns true for every key.
    /// </summary>
    public bool ShouldPropertyGridTryToHandleKeyDown(Key key)
    {
        return true;
    }
}

/// <summary>
/// Edits TimeSpan and nullable TimeSpan values as text through TimeSpanToStringConverter at
/// thousandths precision.
/// </summary>
internal class CompetitionTimeSpanEditor : ITypeEditor
{
    private TextBox? _textBox;

    public void Attach(PropertyViewItem property, PropertyItem info)
    {
        // No UpdateSourceTrigger is set, so the TextBox.Text default of LostFocus applies.
        var binding = new Binding("Value")
        {
            Mode = BindingMode.TwoWay,
            Source = info,
            ValidatesOnExceptions = true,
            ValidatesOnDataErrors = true,
            Converter = new TimeSpanToStringConverter
            {
                Precision = Precision.Thousandths,
            },
        };

        BindingOperations.SetBinding(_textBox!,  TextBox.TextProperty, binding);

        if (!info.CanWrite)
        {
            _textBox!.IsEnabled = false;
        }
    }

    public object Create(System.Reflection.PropertyInfo PropertyInfo)
    {
        return Create();
    }

    private object Create()
    {
        _textBox = new TextBox
        {
            BorderThickness = new Thickness(0),
        };

        return _textBox;
    }

    public object Create(PropertyDescriptor PropertyDescriptor)
    {
        return Create();
    }

    public void Detach(PropertyViewItem property)
    {
    }

    public bool ShouldPropertyGridTryToHandleKeyDown(Key key)
    {
        return true;
    }
}

/// <summary>
/// Edits an integer through an UpDown with whole-number steps, converting between the integer and
/// the control's nullable double value.
/// </summary>
internal class CompetitionIntegerEditor : ITypeEditor
{
    private UpDown? _control;

    public void Attach(PropertyViewItem property, PropertyItem info)
    {
        var binding = new Binding("Value")
        {
            Mode = BindingMode.TwoWay,
            Source = info,
            ValidatesOnExceptions = true,
            ValidatesOnDataErrors = true,
            Converter = new IntToNullableDoubleConverter(),
        };

        BindingOperations.SetBinding(_control!,  UpDown.ValueProperty, binding);

        if (!info.CanWrite)
        {
            _control!.IsEnabled = false;
        }
    }

    public object Create(System.Reflection.PropertyInfo PropertyInfo)
    {
        return Create();
    }

    private object Create()
    {
        // Shows no decimal digits and steps by 1, with animation and extended scrolling turned
        // off.
        _control = new UpDown
        {
            BorderThickness = new Thickness(0),
            NumberDecimalDigits = 0,
            Step = 1,
            AnimationSpeed = 0,
            EnableExtendedScrolling = false,
            IsScrollingOnCircle = false,
        };

        return _control;
    }

    public object Create(PropertyDescriptor PropertyDescriptor)
    {
        return Create();
    }

    public void Detach(PropertyViewItem property)
    {
    }

    public bool ShouldPropertyGridTryToHandleKeyDown(Key key)
    {
        return true;
    }
}

/// <summary>
/// Edits a decimal through an UpDown, converting between the decimal and the control's nullable
/// double value.
/// </summary>
internal class CompetitionDecimalEditor : ITypeEditor
{
    private UpDown? _control;

    public void Attach(PropertyViewItem property, PropertyItem info)
    {
        var binding = new Binding("Value")
        {
            Mode = BindingMode.TwoWay,
            Source = info,
            ValidatesOnExceptions = true,
            ValidatesOnDataErrors = true,
            Converter = new DecimalToNullableDoubleConverter(),
        };

        BindingOperations.SetBinding(_control!,  UpDown.ValueProperty, binding);

        if (!info.CanWrite)
        {
            _control!.IsEnabled = false;
        }
    }

    public object Create(System.Reflection.PropertyInfo PropertyInfo)
    {
        return Create();
    }

    private object Create()
    {
        // Shows one decimal digit and steps by 0.1, so one click on 2.0 gives 2.1.
        _control = new UpDown
        {
            BorderThickness = new Thickness(0),
            NumberDecimalDigits = 1,
            Step = 0.1,
            AnimationSpeed = 0,
            EnableExtendedScrolling = false,
            IsScrollingOnCircle = false,
        };

        return _control;
    }

    public object Create(PropertyDescriptor PropertyDescriptor)
    {
        return Create();
    }

    public void Detach(PropertyViewItem property)
    {
    }

    public bool ShouldPropertyGridTryToHandleKeyDown(Key key)
    {
        return true;
    }
}
