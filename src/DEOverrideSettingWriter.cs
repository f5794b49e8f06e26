/*
 * Writes to a shared BinaryWriter only the settings that differ from their original values, each
 * as a one-byte key followed by the new value. No type or length is stored, so whoever reads such
 * a stream must know the value type behind each key.
 */
using UnityEngine;
using System.IO;

public class DEOverrideSettingWriter
{
	private BinaryWriter writer;
	public bool updated;

	public DEOverrideSettingWriter(BinaryWriter writer)
	{
		this.writer = writer;
	}

	/// <summary>
	/// This is the only method here that reports whether it wrote anything.
	/// </summary>
	public bool WriteShort(byte key, int origValue, int newValue)
	{
		if(origValue != newValue)
		{
			writer.Write(key);
			writer.Write((short)newValue);
			return true;
		}
		return false;
	}

	public void WriteFloat(byte key, float origValue, float newValue)
	{
		// Floats within the Mathf.Approximately tolerance count as unchanged, so tiny differences
		// are not written.
		if(!Mathf.Approximately(origValue, newValue))
		{
			writer.Write(key);
			writer.Write(newValue);
		}
	}

	public void WriteString(byte key, string origValue, string newValue)
	{
		if(origValue != newValue)
		{
			writer.Write(key);
			writer.Write(newValue);
		}
	}

	public void WriteBool(byte key, bool origValue, bool newValue)
	{
		if(origValue != newValue)
		{
			writer.Write(key);
			writer.Write(newValue);
		}
	}

	public void WriteByte(byte key, byte origValue, byte newValue)
	{
		if(origValue != newValue)
		{
			writer.Write(key);
			writer.Write(newValue);
		}
	}
}
