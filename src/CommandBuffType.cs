public enum CommandBuffType
{
    None,
    Attack,
    Defense,
    Health,
    Time,
}
