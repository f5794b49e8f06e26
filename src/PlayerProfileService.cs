using Renromex.Framework.Utils;

/// <summary>
/// Keeps count of the campaign battles the player starts (AnalyticsManager credits one at the
/// start of each campaign combat and reports the count).
/// </summary>
public class PlayerProfileService : NKDontDestroySingleton<PlayerProfileService>
{
	public void CreditCampaignAttempts()
	{
		Secure.PlayerProfile.Instance.campaignAttempts++;
	}
}
