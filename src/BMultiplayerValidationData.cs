/*
 * Holds a random index and a list of winning-team HP values, compares two such records field by
 * field, and converts them to and from a compact binary form with BinaryWriter and BinaryReader.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

public class BMultiplayerValidationData
{
    public List<int> winningTeamHP;
    public int randIndex;
    
    
    /// <summary>
    /// With randIndex 3 and HP 10 and 20 the result is Data: randIndex:3 winningTeamHP:10,20,. with
    /// a trailing comma after the last value.
    /// </summary>
    public override string ToString()
    {
        string s = "Data: randIndex:" + this.randIndex + " winningTeamHP:";
        foreach (var i in this.winningTeamHP)
        {
            s += i + ",";
        }
        return s + ". ";
    }
    
    /// <summary>
    /// Checks randIndex, then list length, then each HP in order, logging and returning false at
    /// the first mismatch; a null comp throws.
    /// </summary>
    public bool IsEqual(BMultiplayerValidationData comp)
    {
        if (this.randIndex != comp.randIndex)
        {
            Debug.Log("BMultiplayerValidationData:IsEqual() randIndex(" + this.randIndex + ") != comp.randIndex:" + comp.randIndex);
            return false;
        }
        
        if (this.winningTeamHP.Count != comp.winningTeamHP.Count)
        {            
            Debug.Log("BMultiplayerValidationData:IsEqual() winningTeamHP.Count(" + this.winningTeamHP.Count + ") != comp.winningTeamHP.Count:" + comp.winningTeamHP.Count);
            return false;
        }
        
        for (int i = 0; i < this.winningTeamHP.Count; i++)
        {
            if (this.winningTeamHP[i] != comp.winningTeamHP[i])
            {
                Debug.Log("BMultiplayerValidationData:IsEqual() i:" + i + " winningTeamHP[i](" + this.winningTeamHP[i] + ") != comp.winningTeamHP[i](" + comp.winningTeamHP[i] + ")");
                return false;
            }
        }
        
        return true;
    }
    
    public static BMultiplayerValidationData FromBinary(byte[] data)
    {
        BMultiplayerValidationData vData = new BMultiplayerValidationData();
        vData.ReadBinary(data);
        return vData;
    }
    
    /// <summary>
    /// Layout: randIndex, HP count, then each HP, all as four-byte little-endian ints; two HP
    /// values give 16 bytes.
    /// </summary>
    public byte[] WriteBinary()
    {
        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            writer.Write(this.randIndex);
            
            writer.Write(this.winningTeamHP.Count);
            foreach (var i in this.winningTeamHP)
            {
                writer.Write(i);
            }

            stream.Flush();
        
            long length = stream.Length;
            // GetBuffer returns the whole internal buffer, which can be longer than the written
            // data, so only the first length bytes are copied out.
            byte[] byteBuffer = stream.GetBuffer();
            var fileData = new byte[length];
            System.Buffer.BlockCopy(byteBuffer, 0, fileData, 0, (int)length);
            return fileData;
        }
    }
    
    /// <summary>
    /// Reads the WriteBinary layout in the same order; data shorter than the count promises throws
    /// EndOfStreamException.
    /// </summary>
    public void ReadBinary(byte[] data)
    {
        using (var stream = new MemoryStream(data))
        using (var reader = new BinaryReader(stream))
        {
            this.randIndex = reader.ReadInt32();

            var c = reader.ReadInt32();
            this.winningTeamHP = new List<int>();
            for (int i = 0; i < c; i ++)
            {
                this.winningTeamHP.Add(reader.ReadInt32());
            }
        }
    }
}
