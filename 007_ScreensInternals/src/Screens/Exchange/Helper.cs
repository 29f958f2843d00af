/*
 * Initialize attaches the XamlWriterBindingConvertor type-converter attribute to BindingExpression
 * when it is called.
 */
using System.Windows.Markup;
using System.Windows.Data;
using evdaro.Extensions;
using evdaro.Wpf.Converters;

namespace Screens.Exchange;

public static class Helper
{
    public static void Initialize()
    {
        TypeExtensions.AddTypeConverterAttribute<BindingExpression, XamlWriterBindingConvertor>();
    }
}
