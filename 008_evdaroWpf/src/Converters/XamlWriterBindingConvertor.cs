/*
 * Lets a bound property be written out as its Binding markup instead of its current value. It does
 * this by converting a BindingExpression back to the Binding it was created from.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.ComponentModel;


namespace evdaro.Wpf.Converters
{
    public class XamlWriterBindingConvertor : ExpressionConverter
    {

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only MarkupExtension is accepted as a destination, and every other type is refused.
            if (destinationType == typeof(MarkupExtension))
                return true;

            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(MarkupExtension))
            {
                var expression = value as BindingExpression;
                // Any value that is not a BindingExpression throws a plain Exception.
                if (expression == null) throw new Exception();
                return expression.ParentBinding;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
