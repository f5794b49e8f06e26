/*
 * Holds version settings with defaults: minimum and current version numbers, an update link and a
 * title.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Renromex.Framework.Utils
{
	public class SKUVersions
	{
		public ObscuredInt minimum = 1;
		public ObscuredInt current = 1;
		public string update_url = string.Empty;
		public string currentTitle = string.Empty;
	}
}
