public enum DialogLocation
{
    NONE,
    LeftBottom,
    RightBottom,
    Top,
    Left,
}
