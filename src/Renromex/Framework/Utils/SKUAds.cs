/*
 * Holds ad and purchase tuning values as public fields with defaults. The values use the
 * anti-cheat library's obscured types, so they are not kept as plain numbers in memory.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Renromex.Framework.Utils
{
	public class SKUAds
	{
		public ObscuredInt startInterstitialAfterMission = 12;
		public ObscuredFloat noAdsPrice = 2.99f;
		public ObscuredInt rewardedGemsAmount = 5;
		public ObscuredInt rewardedGoldAmount = 200;
		public ObscuredInt reduceMinsPerVideo = 15;
		public ObscuredInt showInterstitialEvery = 4;
		public ObscuredInt rewardedLimitPerDay = 50;
		public ObscuredInt rewardedLimitPerHour = 10;
	}
}
