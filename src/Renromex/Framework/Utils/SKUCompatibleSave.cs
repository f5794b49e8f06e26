/*
 * Turns a list of dotted version strings into number triples once, in Init. It then answers
 * whether a given major, minor and patch version matches one of them exactly. Init must run first.
 */
using System.Collections.Generic;

namespace Renromex.Framework.Utils
{
	public class SKUCompatibleSave
	{
		public List<string> compatibleSave;
		private List<int[]> compatibleSaveList;

		public void Init()
		{
			compatibleSaveList = new List<int[]>();

			foreach (var version in compatibleSave)
			{
				compatibleSaveList.Add(ParseVersion(version));
			}
		}

		private int[] ParseVersion(string version)
		{
			int[] versionParts = new int[3];

			string[] parts = version.Split(".".ToCharArray());
			
			// Only the first three parts count, and a part that fails to parse stays 0: "1.x.3"
			// gives [1,0,3], and "2.5" gives [2,5,0].
			for (int i = 0; i < parts.Length && i < versionParts.Length; ++i)
			{
				int p;
				if(int.TryParse(parts[i], out p))
				{
					versionParts[i] = p;
				}
			}

			return versionParts;
		}

		public bool IsCompatibleSave(int majorVersion, int minorVersion, int patchVersion)
		{
			foreach (var compatCheck in compatibleSaveList)
			{
				if(compatCheck[0] == majorVersion && compatCheck[1] == minorVersion && compatCheck[2] == patchVersion)
				{
					return true;
				}
			}

			return false;
		}
	}
}
