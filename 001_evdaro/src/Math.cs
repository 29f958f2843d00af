namespace evdaro;

using System;


public class MathHelper
{

    public string Test { get { return "Testttttt"; } }


    /// <summary>
    /// Cuts toward zero: (1.239, 2) gives 1.23 and (-1.239, 2) gives -1.23.
    /// </summary>
    public static decimal Truncate(decimal value, int decimals)
    {
        int truncator = (int)System.Math.Pow(10, decimals);
        return decimal.Truncate(value * truncator) / truncator;
    }
}
