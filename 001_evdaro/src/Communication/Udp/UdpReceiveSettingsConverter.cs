/*
 * Type converter that shows UdpReceiverSettings as an expandable object whose collapsed text is
 * its ToString, for example "All,Port 4444". Conversion from other types is left to the base
 * class.
 */
using System.ComponentModel;

namespace evdaro.Communication.Udp;

public class UdpReceiveSettingsConverter : ExpandableObjectConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        // Reports UdpReceiverSettings itself as a target type; other targets are decided by the
        // base.
        if (destinationType == typeof(UdpReceiverSettings))
        {
            return true;
        }

        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
        object value, Type destinationType)
    {
        // Only string conversion of a UdpReceiverSettings is handled here; every other pair goes
        // to the base converter.
        if (destinationType == typeof(string) && value is UdpReceiverSettings settings)
        {
            return settings.ToString();
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
        object value)
    {
        return base.ConvertFrom(context, culture, value);
    }
}
