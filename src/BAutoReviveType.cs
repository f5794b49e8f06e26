public enum BAutoReviveType
{
    magicJar,
    defyDeath,
}
