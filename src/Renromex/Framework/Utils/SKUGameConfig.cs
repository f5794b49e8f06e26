/*
 * Holds game-wide settings as public fields with defaults: sync intervals, an image URL prefix,
 * the daily reset offset, chat connection parts, a guild cap and a ping address.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Renromex.Framework.Utils
{
	public class SKUGameConfig
	{
		public ObscuredInt playSessionSyncInterval = 10;
		public ObscuredInt dataSyncInterval = 30;
		public string imageUrlPrefix = string.Empty;
		public ObscuredFloat dailyResetTimeUTCOffsetHours = 0f;
		public string chatHostURL = string.Empty;
		public string chatPort = string.Empty;
		public string chatPath = string.Empty;
		public string chatNamespace = string.Empty;
		public ObscuredInt guildHungersCap = 500;
		public string onlinePingURL = "https://api.renromex.example";
	}
}
