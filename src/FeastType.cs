public enum FeastType
{
    SmallFeast,
    LargeFeast,
    GrandFeast,
}
