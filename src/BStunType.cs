public enum BStunType
{
    Physical,
    Freeze,
    Toad,
    Polymorph,
}
