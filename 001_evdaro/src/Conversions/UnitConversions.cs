namespace evdaro.Conversions;

using System;

/// <summary>
/// Conversions between units of measure such as between cm and ft/inches and lbs and kg, etc
/// </summary>
public static class UnitConversions
{
    /// <summary>
    /// Gets the feet and inches from centimeters.
    /// Will also produce metric values
    /// </summary>
    /// <param name="centimeters">The centimeters.</param>
    /// <param name="feet">The feet.</param>
    /// <param name="inches">The inches.</param>
    public static void GetFootAndInchesFromCentimeters(int centimeters, out int feet, out int inches)
    {
        // Negative input floors the feet: -10 cm gives -1 ft and 8 in.
        double totalInches = centimeters / 2.54;
        feet = (int)Math.Floor(totalInches / 12);
        // Inches truncate toward zero: 180 cm is 70.87 in, which gives 5 ft and 10 in rather than
        // 11.
        inches = (int)(totalInches - (feet * 12));
    }
}
