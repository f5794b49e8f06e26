/*
 * Looks up per-platform asset bundle version, CRC and size in megabytes.
 */
using System.Collections.Generic;
public class SKUAssetBundleData {

	public Dictionary<string, SKUAssetBundle> bundleData;
	
	public SKUAssetBundle GetSettings(string platform)
	{		
		// Unknown platforms yield null instead of throwing.
		if(bundleData.ContainsKey(platform))			
			return bundleData[platform];		
		
		return null;
	}
}

public class SKUAssetBundle {
    public int version;
	public uint crc;
	public float fileSizeMB;
}
