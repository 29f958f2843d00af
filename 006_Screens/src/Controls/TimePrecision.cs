/*
 * Enumerates five time precision levels, from p1_1 to p1_10000.
 */
namespace Screens.Controls;

public enum TimePrecision
{
    p1_1,
    p1_10,
    p1_100,
    p1_1000,
    p1_10000
}
