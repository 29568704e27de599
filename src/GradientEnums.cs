/// <summary>
/// Names the directions and the global or local modes a gradient can use.
/// </summary>
public enum GradientDir
{
    Vertical,
    Horizontal,
    DiagonalLeftToRight,
    DiagonalRightToLeft
}
public enum GradientMode
{
    Global,
    Local
}
