/*
 * Records one turn's input for combat sync and replays: the selected ally and enemy cells, the
 * requested soul skill, a debug byte, the stage index and a turn event. Each is a single byte, and
 * 255 means none for the selections. A turn packs to six bytes in a fixed order and loads back
 * from a reader or byte array. Turn lists are saved either plainly (a count, then each packed
 * turn) or column-wise, where BTurnDataByteList run-length encodes each field across turns. A list
 * must be read back with the format it was written in.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Secure;
using System.IO;
using UnityEngine;


public class BTurnData
{
	public byte debugData;
	/// <summary>
	/// Grid cell index row*3+col, or 255 when no unit is selected.
	/// </summary>
	public byte selectedAllyIndex;
	public byte selectedEnemyIndex;
	/// <summary>
	/// Index into the team's soul skills, or 255 when none is requested.
	/// </summary>
	public byte requestedSoulSkillIndex;
    public byte stageIndex;
    public BTurnDataEvent turnEvent;

    /// <summary>
    /// All three selections start at 255. debugData, stageIndex and turnEvent keep their zero
    /// defaults.
    /// </summary>
    public BTurnData()
    {
        selectedAllyIndex = 255;
        selectedEnemyIndex = 255;
        requestedSoulSkillIndex = 255;
    }

    public BTurnData( int debugData, BTeamModel team, BSoulSkillModel soulSkill, string debugMsg, string hpMsg, int stageIndex, BTurnDataEvent turnEvent )
    {
        // These casts keep only the low byte, so a stageIndex of 256 becomes 0.
        this.debugData = ( byte )debugData;
        this.stageIndex = ( byte )stageIndex;
        this.turnEvent = turnEvent;
        SetSelectedAllyUnit(team.SelectedAllyUnit);
		SetSelectedEnemyUnit(team.SelectedEnemyUnit);
        SetRequestedSoulSkill(team, soulSkill);
    }

    public BTurnData(BinaryReader br)
    {
        Load(br);
    }

    /// <summary>
    /// Reads the first six bytes of the array. A shorter array leaves turnEvent set to Error.
    /// </summary>
    public BTurnData(byte[] packedData)
    {
        MemoryStream ms = new MemoryStream(packedData);
        BinaryReader reader = new BinaryReader(ms);
        Load(reader);
    }

    public bool stageTimeUpTriggered
    {
        get
        {
            return turnEvent == BTurnDataEvent.StageTimeUpTriggered;
        }
    }

    public bool RequestingSoulSkill()
    {
        return requestedSoulSkillIndex != 255;
    }

    /// <summary>
    /// Compares debugData and the three selection indexes, but not stageIndex or turnEvent.
    /// </summary>
    public bool IsEqual(BTurnData comp)
    {
        return
            debugData == comp.debugData &&
            selectedAllyIndex == comp.selectedAllyIndex &&
            selectedEnemyIndex == comp.selectedEnemyIndex &&
            requestedSoulSkillIndex == comp.requestedSoulSkillIndex;
    }

    /// <summary>
    /// Compares only debugData, and logs both turns when they differ.
    /// </summary>
    public bool IsSyncEqual(BTurnData comp)
    {
        bool ret = debugData == comp.debugData;
        if (!ret)
        {
            Debug.Log("###### TURN ERROR:");
            Debug.Log("BTurnData:IsSyncEqual() == false A:" + this.ToString());
            Debug.Log("BTurnData:IsSyncEqual() == false B:" + comp.ToString());
        }
        return ret;
    }

    public override string ToString()
    {
        return "debugData:" + debugData + ", selectedAllyIndex:" + selectedAllyIndex + ", selectedEnemyIndex:" + selectedEnemyIndex + ", requestedSoulSkillIndex:" + requestedSoulSkillIndex;
    }

    public void StartStageReset()
    {
        selectedAllyIndex = 255;
        selectedEnemyIndex = 255;
        requestedSoulSkillIndex = 255;
    }

    public void SetRequestedSoulSkill(BTeamModel team, BSoulSkillModel soulSkill)
    {
        if ( soulSkill == null )
        {
            requestedSoulSkillIndex = 255;
        }
        else
        {
            int i = team.GetSoulSkillIndex(soulSkill);
            if ( i < 0 )
            {
                requestedSoulSkillIndex = 255;
            }
            else
            {
                requestedSoulSkillIndex = ( byte )i;
            }
        }
    }

    public void SetSelectedEnemyUnit( BUnitModel unit )
    {
        if ( unit == null )
        {
            selectedEnemyIndex = 255;
        }
        else
        {
            selectedEnemyIndex = CellToIndex( unit.row, unit.col );
        }
    }

    public void SetSelectedAllyUnit( BUnitModel unit )
    {
        if ( unit == null )
        {
            selectedAllyIndex = 255;
        }
        else
        {
            selectedAllyIndex = CellToIndex( unit.row, unit.col );
        }
    }

	/// <summary>
	/// Assumes three columns. Row 2, col 1 gives 7, and IndexToCell(7) gives back row 2, col 1.
	/// </summary>
	public byte CellToIndex(int row, int col)
	{
		return (byte)(col + row * 3);
	}

    private void IndexToCell( int index, out int row, out int col )
    {
        row = index / 3;
        col = index % 3;
    }

    public BUnitModel GetSelectedAllyUnit( BTeamModel team )
    {
        // The 255 check must come first, because IndexToCell(255) would yield row 85.
        if ( selectedAllyIndex == 255 )
        {
            return null;
        }

        int row, col;
        IndexToCell( selectedAllyIndex, out row, out col );
        return team.GetUnit( row, col );
    }

    public BUnitModel GetSelectedEnemyUnit( BTeamModel team )
    {
        if ( selectedEnemyIndex == 255 )
        {
            return null;
        }

        int row, col;
        IndexToCell(selectedEnemyIndex, out row, out col);
        return team.GetUnit(row, col);
    }

    public BSoulSkillModel GetRequestedSoulSkill( BTeamModel team )
    {
        if (requestedSoulSkillIndex == 255)
        {
            return null;
        }

        return team.GetSoulSkill( requestedSoulSkillIndex );
    }

    /// <summary>
    /// Reads in the same order Pack writes. If the stream ends mid-read, the fields read so far are
    /// kept and turnEvent becomes Error.
    /// </summary>
    private void Load(BinaryReader br)
    {
        try
        {
            selectedAllyIndex = br.ReadByte();
            selectedEnemyIndex = br.ReadByte();
            requestedSoulSkillIndex = br.ReadByte();
            debugData = br.ReadByte();
            stageIndex = br.ReadByte();
            turnEvent = (BTurnDataEvent)br.ReadByte();
        }
        catch (Exception)
        {
            turnEvent = BTurnDataEvent.Error;
        }
    }

    /// <summary>
    /// GetBuffer returns the whole internal buffer, which can be larger than what was written. So
    /// only ms.Length bytes are copied, which is six here.
    /// </summary>
    public byte[] Pack()
    {
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                writer.Write(selectedAllyIndex);
                writer.Write(selectedEnemyIndex);
                writer.Write(requestedSoulSkillIndex);
                writer.Write(debugData);
                writer.Write(stageIndex);
                writer.Write((byte)turnEvent);
                
                ms.Flush();
                var length = ms.Length;
                var buffer = ms.GetBuffer();
                var rBuffer = new byte[length];
                Buffer.BlockCopy(buffer, 0, rBuffer, 0, (int)length);

                return rBuffer;
            }
        }
    }

    public void Write( BinaryWriter wr )
    {
        // The bytes are written raw with no length prefix, so Read depends on each turn being
        // exactly six bytes.
        wr.Write( Pack() );
    }

    public static BTurnData Read( BinaryReader br )
    {
        return new BTurnData( br );
    }

    public static void BasicWrite(BinaryWriter writer, List<BTurnData> turns)
    {
        // Writes an Int32 count, then six bytes per turn. For example, 10 turns take 4 + 60 = 64
        // bytes.
        writer.Write(turns.Count);
        foreach (var t in turns)
        {
            t.Write(writer);
        }
    }

    public static List<BTurnData> BasicRead(BinaryReader reader)
    {
        int turnCount = reader.ReadInt32();
        List<BTurnData> turns = new List<BTurnData>();
        for (int i = 0; i < turnCount; ++i)
        {
            BTurnData turnData = BTurnData.Read(reader);
            turns.Add(turnData);
        }
        return turns;
    }

    /// <summary>
    /// Builds one run-length list per field by feeding each turn in order, and End closes each
    /// list's final run. It then writes the turn count and the lists in the order debug, stage,
    /// ally, enemy, soul skill, event, which OptimizedRead expects.
    /// </summary>
    public static void OptimizedWrite(BinaryWriter writer, List<BTurnData> turns)
    {
        BTurnDataByteList debugDatas = new BTurnDataByteList();
        BTurnDataByteList stageIndices = new BTurnDataByteList();
        BTurnDataByteList selectedAllyIndices = new BTurnDataByteList();
        BTurnDataByteList selectedEnemyIndices = new BTurnDataByteList();
        BTurnDataByteList requestedSoulSkillIndices = new BTurnDataByteList();
        BTurnDataByteList turnEvents = new BTurnDataByteList();
        List<BTurnDataByteList> turnLists = new List<BTurnDataByteList>();
        turnLists.AddRange(new BTurnDataByteList[] { debugDatas, stageIndices, selectedAllyIndices, selectedEnemyIndices, requestedSoulSkillIndices, turnEvents });

        foreach (var turn in turns)
        {
            debugDatas.Add(turn.debugData);
            stageIndices.Add(turn.stageIndex);
            selectedAllyIndices.Add(turn.selectedAllyIndex);
            selectedEnemyIndices.Add(turn.selectedEnemyIndex);
            requestedSoulSkillIndices.Add(turn.requestedSoulSkillIndex);
            turnEvents.Add((byte)turn.turnEvent);
        }

        foreach (var tl in turnLists)
        {
            tl.End();
        }

        writer.Write(turns.Count);

        foreach (var tl in turnLists)
        {
            tl.Write(writer);
        }
    }

    /// <summary>
    /// turnCount decides how many turns are rebuilt. Each turn takes the next value from each field
    /// list.
    /// </summary>
    public static List<BTurnData> OptimizedRead(BinaryReader reader)
    {
        List<BTurnData> ret = new List<BTurnData>();

        int turnCount = reader.ReadInt32();
        BTurnDataByteList debugDatas = BTurnDataByteList.Read(reader);
        BTurnDataByteList stageIndices = BTurnDataByteList.Read(reader);
        BTurnDataByteList selectedAllyIndices = BTurnDataByteList.Read(reader);
        BTurnDataByteList selectedEnemyIndices = BTurnDataByteList.Read(reader);
        BTurnDataByteList requestedSoulSkillIndices = BTurnDataByteList.Read(reader);
        BTurnDataByteList turnEvents = BTurnDataByteList.Read(reader);
        List<BTurnDataByteList> turnLists = new List<BTurnDataByteList>();
        turnLists.AddRange(new BTurnDataByteList[] { debugDatas, stageIndices, selectedAllyIndices, selectedEnemyIndices, requestedSoulSkillIndices, turnEvents });

        Debug.Log("OptimizedRead()" + turnCount );
        for (int i = 0; i < turnCount; ++i)
        {
            BTurnData turnData = new BTurnData();
            turnData.debugData = debugDatas.ReadData();
            turnData.stageIndex = stageIndices.ReadData();
            turnData.selectedAllyIndex = selectedAllyIndices.ReadData();
            turnData.selectedEnemyIndex = selectedEnemyIndices.ReadData();
            turnData.requestedSoulSkillIndex = requestedSoulSkillIndices.ReadData();
            turnData.turnEvent = (BTurnDataEvent)turnEvents.ReadData();
            ret.Add(turnData);
        }

        return ret;
    }
}

/// <summary>
/// Run-length list where dataList holds values and frameCount holds each run's length. For example,
/// adding 5,5,5,7 gives dataList [5,7] and frameCount [3]; End then appends 1, giving [3,1].
/// </summary>
public class BTurnDataByteList
{
    public List<byte> frameCount = new List<byte>();
    public List<byte> dataList = new List<byte>();

    private byte repeatFrameCount;

    /// <summary>
    /// A different value closes the previous run by storing its length. A run that reaches 255 is
    /// split by starting a new entry with the same value, so 256 equal values give lengths [255,1].
    /// </summary>
    public void Add(byte data)
    {
        if (dataList.Count == 0)
        {
            dataList.Add(data);
            repeatFrameCount = 1;
        }
        else
        {
            if (dataList[dataList.Count - 1] != data)
            {
                if (repeatFrameCount >= 254)
                {
                    Debug.LogError("Invalid replay, duration > 255");
                }
                dataList.Add(data);
                frameCount.Add(repeatFrameCount);
                repeatFrameCount = 1;
            }
            else if (repeatFrameCount == 255)
            {
                dataList.Add(data);
                frameCount.Add(repeatFrameCount);
                repeatFrameCount = 1;
            }
            else
            {
                repeatFrameCount++;
            }
        }
    }

    /// <summary>
    /// Read cursor: readDataIndex is the current run, and localReadOffset counts values already
    /// returned from it.
    /// </summary>
    private int readDataIndex = 0;
    private byte localReadOffset = 0;

    /// <summary>
    /// Returns each run's value as many times as its length, then moves to the next run. For
    /// example, lengths [3,1] with values [5,7] yield 5,5,5,7. Reading past the last run logs a
    /// message and then the list indexing throws ArgumentOutOfRangeException.
    /// </summary>
    public byte ReadData()
    {
        if (readDataIndex >= frameCount.Count)
        {
            Debug.Log("ReadData Invalid: " + readDataIndex);
        }
            
        short endFrameIndex = frameCount[readDataIndex];
        byte value = dataList[readDataIndex];

        localReadOffset++;
        if (localReadOffset >= endFrameIndex)
        {
            readDataIndex++;
            localReadOffset = 0;
        }

        return value;
    }

    /// <summary>
    /// Stores the length of the open run. repeatFrameCount is 0 only if nothing was added, so an
    /// empty list gets no run. Call it once, before Write, so both lists have the same count.
    /// </summary>
    public void End()
    {
        if (repeatFrameCount != 0)
        {
            frameCount.Add(repeatFrameCount);
        }
    }

    /// <summary>
    /// Writes an Int32 run count, then a (length, value) byte pair per run. For example,
    /// [3,1]/[5,7] writes 2, then 3,5,1,7.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
        if (frameCount.Count != dataList.Count)
        {
            Debug.LogError("Invalid replay: endIndexList.Count != dataList.Count");
        }
        
        writer.Write(dataList.Count);
        for (int i = 0; i < dataList.Count; i++)
        {
            writer.Write(frameCount[i]);
            writer.Write(dataList[i]);
        }
    }

    /// <summary>
    /// Mirrors Write, and the new list's read cursor starts at the first run.
    /// </summary>
    public static BTurnDataByteList Read(BinaryReader reader)
    {
        BTurnDataByteList dataList = new BTurnDataByteList();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; ++i)
        {
            dataList.frameCount.Add(reader.ReadByte());
            dataList.dataList.Add(reader.ReadByte());
        }
        return dataList;
    }
}
