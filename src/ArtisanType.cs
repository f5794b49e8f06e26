public enum ArtisanType
{
    alchemist,
    blacksmith,
    engineer,
    cook,
    enchanter,
}
