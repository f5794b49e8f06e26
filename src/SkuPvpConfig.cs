/*
 * Holds PvP and arena tuning from the PvpConfig settings section, which SKUSettings.Init
 * deserializes into obscured numeric fields so the values stay encoded in memory. Field
 * initializers remain whenever the server section omits a key.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

public class SkuPvpConfig {
    /// <Variables with Settings that can be changed in the SKU Server>

    /// <ms> time between latency tests in lobby</ms>
    public ObscuredInt LatencyTestInterval = 3;

    /// <s> how long to wait until a latency test is considered timeout</ms>
    public ObscuredInt LatencyTimeout = 10;

    /// <s> how long to wait until a message is considered timeout</ms>
    public ObscuredInt MessageTimeout = 10;

    /// <h>how much time to wait until asking for new battles</m>
    public ObscuredFloat RefreshBattlesTime = 0.5f;

    /// <battles> how many battles are given to each arena client</battles>
    public ObscuredInt MaxBattles = 8;

    /// <s> Connection Timeout value in milliseconds</ms>
    public ObscuredInt ConnectionTimeout = 8;

    /// <gems> How much it costs to refresh battle list for 1 client</m>
    public ObscuredInt RefreshBattleCost = 20;

    /// <%> Percentage of rewards cut for wizards who picked their own dungeon team</%>
    public ObscuredFloat WizardsChosenRewardsMultiplier = 0.25f;

    /// <% Wizards you can't pick a team for</%>
    public List<int> WizardsChosenTeamBlacklist;
}
