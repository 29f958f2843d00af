namespace evdaro.Communication.Timing
{
    /// <summary>
    /// Values are stored or compared as numbers, so do not renumber them.
    /// </summary>
    public enum Courses
    {
        Red = 0,
        Blue = 1,
        Left = 2
    }
}
