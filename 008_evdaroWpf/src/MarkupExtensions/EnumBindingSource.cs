/*
 * Supplies XAML with the values of an enum type through a markup extension. The `EnumType` setter
 * rejects non-enum types. `ProvideValue` then returns one of three things: the names listed in
 * `AllowedEnums`, every value, or, for a nullable enum, every value after an empty first slot.
 */
using evdaro.Extensions;
using System.Windows.Markup;

namespace evdaro.Wpf.MarkupExtensions
{
    public class EnumBindingSource : MarkupExtension
    {
        private Type _enumType;
        private string _allowedEnums;

        public Type? EnumType
        {
            get { return _enumType; }
            set
            {
                if (value != _enumType)
                {
                    if (null != value)
                    {
                        // `Nullable<T>` is unwrapped only for the check; the field keeps the
                        // nullable form, which `ProvideValue` uses to decide on the extra empty
                        // slot.
                        Type enumType = Nullable.GetUnderlyingType(value) ?? value;
                        if (!enumType.IsEnum)
                            throw new ArgumentException("Type must be for an Enum.");
                    }

                    _enumType = value;
                }
            }
        }

        public EnumBindingSource() { }

        public EnumBindingSource(System.Type enumType)
        {
            EnumType = enumType;
        }

        public string AllowedEnums
        {
            get => _allowedEnums;
            set => _allowedEnums = value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_enumType == null)
                throw new InvalidOperationException("The EnumType must be specified.");

            Type actualEnumType = Nullable.GetUnderlyingType(_enumType) ?? _enumType;
            Array enumValues = Enum.GetValues(actualEnumType);

            if (_allowedEnums.IsNotNullOrEmpty())
            {
                // Names are split on commas, empty entries are dropped, and each name is trimmed
                // and parsed, so "Red, Blue" gives [Red, Blue]. `Enum.Parse` throws on an unknown
                // name, and this list never gets an empty slot.
                return _allowedEnums.Split(",", StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList().Select(x => Enum.Parse(actualEnumType, x)).ToList();
            }

            if (actualEnumType == _enumType)
                return enumValues;

            // Element 0 keeps the default of the nullable type, which is null, and the values
            // shift by one, so {A, B} becomes {null, A, B}.
            Array tempArray = Array.CreateInstance(_enumType, enumValues.Length + 1);
            for (int i = 0; i < enumValues.Length; i++)
                tempArray.SetValue(enumValues.GetValue(i), i + 1);
            return tempArray;
        }
    }
}
