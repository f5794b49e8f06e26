/*
 * Pairs a base animation clip name with the name of the clip that replaces it, and streams both
 * strings in a fixed order; Read ignores the version.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class DESkillClipOverride {

	public string baseClipName;
	public string overrideClipName;

	#region Building & Serialization
	public void Write(BinaryWriter writer)
	{
		writer.Write(baseClipName);
		writer.Write(overrideClipName);
	}
	
	public void Read(BinaryReader reader, int version)
	{
		baseClipName = reader.ReadString();
		overrideClipName = reader.ReadString();
	}
	#endregion

}
