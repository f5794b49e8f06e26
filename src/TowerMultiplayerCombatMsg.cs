/*
 * Carries the state of one PvP tower battle between host and client: both ids, the outcome and the
 * trophy changes. A state enum steps forward, and the profile is saved after each step so progress
 * survives a restart.
 */
using System;
using Renromex.LiNK;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Secure;
using Renromex.Framework.Utils;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class TowerMultiplayerCombatMsg
{
    public int currentHostTrophies;
    public string hostLiNKID;
    public string clientLiNKID;
    public string clientUsername;
    public bool hostWon;
    public int clientTrophyDelta;
    public int hostTrophyDelta;
    public string matchID;

    public TowerMultiplayerCombatState state = TowerMultiplayerCombatState.UploadingClientWallet;

    public TowerMultiplayerCombatMsg() {}

    /// <summary>
    /// Moves to the next enum value and saves; once Complete is reached, further calls change
    /// nothing.
    /// </summary>
    public void NextState() 
    {
        if (state != TowerMultiplayerCombatState.Complete) 
        {
            state = state + 1;
            PlayerProfile.Instance.Save();
        }
    }

    public bool DidHostWin()
    {
        return hostWon;
    }
}
