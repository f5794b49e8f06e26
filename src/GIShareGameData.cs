/*
 * Holds shared game-setup data (random seed, background, stage list and player identity) and
 * converts it to and from a compact binary form. WriteBinary and ReadBinary must keep the same
 * field order and widths. Rebuild round-trips through those bytes, so the new instance holds only
 * what the format preserves.
 */
using System;
using System.Collections.Generic;
using System.IO;

[Serializable]
public class GIShareGameData
{
	public int randSeed = 0;
	public BackgroundType backgroundType;
	public List<StageDef> stages;

	//UserIDs
	public string userName;
	public string userID;
	public int keeperLevel;
	
	public GIShareGameData()
	{
	}
	
	public override string ToString ()
	{
		string ret = "randSeed:" + randSeed;
		ret += ", userName:" + userName;
		ret += ", userID:" + userID;
		ret += ", keeperLevel:" + keeperLevel;
		
		// stages must be non-null here.
		ret += ", stages:" + stages.Count;
		foreach (var stageDef in stages)
		{
			ret += ", stage:" + stageDef.ToString();
		}
		
		return ret;
	}
	
	public byte[] WriteBinary()
	{
		using (MemoryStream ms = new MemoryStream())
		{
			using (BinaryWriter writer = new BinaryWriter(ms))
			{
				writer.Write(randSeed);
				writer.Write((byte)backgroundType);
				// BinaryWriter.Write(string) throws on null, so userName and userID must be set
				// before writing.
				writer.Write(userName);
				writer.Write(userID);
				// keeperLevel and the stage count are written as single bytes, so larger values
				// wrap: 300 stages would be stored as 44.
				writer.Write((byte)keeperLevel);

				//Stages
				writer.Write(( byte )stages.Count);
				foreach (var stageDef in stages)
				{
					stageDef.Write(writer);
				}
				
				ms.Flush();
				var length = ms.Length;
				// The buffer is trimmed to ms.Length because GetBuffer can return unused capacity.
				var buffer = ms.GetBuffer();
				var rBuffer = new byte[length];
				Buffer.BlockCopy(buffer, 0, rBuffer, 0, (int)length);

				return rBuffer;
			}
		}
	}

	public static GIShareGameData FromBinary( byte[] data )
    {
		GIShareGameData newGameInitData = new GIShareGameData();
		newGameInitData.ReadBinary( data );
		return newGameInitData;       
    }
	
	/// <summary>
	/// Values that do not fit the format come back changed. For example, a keeperLevel of 300
	/// returns as 44.
	/// </summary>
	public GIShareGameData Rebuild()
	{
		var bytes = WriteBinary();
		GIShareGameData newGameInitData = new GIShareGameData();
		newGameInitData.ReadBinary(bytes);
		return newGameInitData;
	}
	
	public void ReadBinary(byte[] data)
	{
		using (MemoryStream ms = new MemoryStream(data))
		{
			using (BinaryReader reader = new BinaryReader(ms))
			{
				randSeed = reader.ReadInt32();
				backgroundType = (BackgroundType)reader.ReadByte();
				userName = reader.ReadString();
				userID = reader.ReadString();
				keeperLevel = reader.ReadByte();
				
				//Stages
				int stagesCount = reader.ReadByte();
				stages = new List<StageDef>();
				for (int i = 0; i < stagesCount; ++i)
				{
					stages.Add(StageDef.Read(reader));
				}
			}
		}
	}
}
