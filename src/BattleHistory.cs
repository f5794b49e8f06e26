/*
 * Holds one battle's result and replay text as public fields that Json.NET writes and reads whole;
 * Init must run on a new record to stamp the current format and build, which HasReplay later
 * compares.
 */
using Renromex.Framework.Utils;
using Newtonsoft.Json;
[System.Serializable]
public class BattleHistory
{

    //Exact build information
    public int dataFormat;
    public string buildName; //this is here to differentiate clients on the same data format, but on different builds due to updates

    public BattleHistoryType type;

    public string otherPlayerLinkID; //the user we fought
    public string otherPlayerName; //the name of the user we fought
    public int otherPlayerKeeperLevel; //level of the player we fought

    public int currencyGained;
    public int currency2Gained;

    public string replay;

    /// <summary>
    /// Defaults to true, so JSON lacking this field deserializes as a win.
    /// </summary>
    public bool won = true;

    public BattleHistory()
    {


    }

    public static int GetCurrentDataFormat()
    {
        return 5;
    }
    public static string GetCurrentBuildName()
    {
        return BuildInfoSettings.Instance.BuildVersion;
    }

    public void Init()
    {
        buildName = GetCurrentBuildName();
        dataFormat = GetCurrentDataFormat();
    }


    public bool HasReplay()
    {
        // All three must hold; a record never passed through Init keeps dataFormat 0 and fails
        // here.
        return !string.IsNullOrEmpty(replay) && dataFormat == GetCurrentDataFormat() && buildName == GetCurrentBuildName();
    }

    public string Serialize()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static BattleHistory Deserialize(string data)
    {
        return JsonConvert.DeserializeObject<BattleHistory>(data);
    }
}
