/// <summary>
/// Currencies, in the order PlayerProfile's switches list them. The number indexes
/// GlobalAssets.currencySprites (USD is 2, the sprite PlatformSpecificImage shows on Kongregate).
/// </summary>
public enum CurrencyType
{
    Gold,
    Metal,
    USD,
    Food,
    TrainingPoints,
    SkillPoints,
    ArtisanPoints,
    None,
}
