/// <summary>
/// Mutable pair of integer coordinates that is copied by value on assignment.
/// </summary>
internal struct Point
{
    public int X;
    public int Y;
}
