/*
 * Stores replay turns by splitting each turn's two per-player entries into two lists that are
 * written one after the other. On read, the pairs are rebuilt by matching the two lists by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class BReplayTurn
{
    public const bool optimizedData = false;
    public BTurnData p1Turn;
    public BTurnData p2Turn;

    /// <summary>
    /// All p1Turn entries are written first, then all p2Turn entries. OptimizedRead reads them back
    /// in that same order.
    /// </summary>
    public static void OptimizedWrite(System.IO.BinaryWriter writer, List<BReplayTurn> turns)
    {
        var l1 = new List<BTurnData>();
        var l2 = new List<BTurnData>();

        foreach (var turn in turns)
        {
            l1.Add(turn.p1Turn);
            l2.Add(turn.p2Turn);
        }

        BTurnData.BasicWrite(writer, l1);
        BTurnData.BasicWrite(writer, l2);
    }

    public static List<BReplayTurn> OptimizedRead(System.IO.BinaryReader reader)
    {
        var l1 = new List<BTurnData>();
        var l2 = new List<BTurnData>();

        var list = new List<BReplayTurn>();

        l1 = BTurnData.BasicRead(reader);
        l2 = BTurnData.BasicRead(reader);

        // A count mismatch is only logged. Reading continues, and turns are paired over l1's
        // count.
        if (l1.Count != l2.Count)
        {
            Debug.LogError("Invalid replay turn counts");
        }

        for (int i = 0; i < l1.Count; i++)
        {
            var t = new BReplayTurn();
            t.p1Turn = l1[i];
            t.p2Turn = l2[i];
            list.Add(t);
        }

        return list;
    }
}
