public enum CampaignBackgroundType
{
    Forestedvalley,
    Hillyplainswell,
    Barrenlands,
    Mutatedlands,
    Themaw,
    DarkWoods,
    NightHills,
}
