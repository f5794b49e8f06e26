public enum BBasicActionType
{
    Dodge,
}
