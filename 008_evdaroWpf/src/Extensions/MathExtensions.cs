using System.Windows;
namespace evdaro.Wpf.Extensions;

public static class MathExtensions
{
    /// <summary>
    /// Gets the angle of this point relative to another 
    /// </summary>
    public static double GetAngleWith(this Point p1, Point p2)
    {
            // Screen Y grows downward, so it is subtracted the other way round.
            double yDiff = p1.Y - p2.Y;
            double xDiff = p2.X - p1.X;
            double angle = Math.Atan2(yDiff, xDiff);
        // Maps Atan2's (-π, π] range onto [0, 2π). A point directly to the right gives 0, and one
        // straight above (smaller Y) gives π/2.
        if (angle < 0) angle += 2 * Math.PI;
        return angle;
    }
}
