// Stand-in for the maker's spending and mission counter (Renromex.Framework.ThingToSaveSpendingAndMissions): money spent
// and missions played add up; the game keeps them across runs by storing Serialise() in its save and handing it
// back to Deserialise.
using Newtonsoft.Json;
using Renromex.Framework.Utils;

namespace Renromex.Framework
{
    public class ThingToSaveSpendingAndMissions : NKDontDestroySingleton<ThingToSaveSpendingAndMissions>
    {
        class Counts
        {
            public float moneySpent;
            public int missionsPlayed;
        }

        Counts counts = new Counts();

        public float MoneySpentAmount { get { return counts.moneySpent; } }
        public int MissionPlayedCount { get { return counts.missionsPlayed; } }

        public void MoneySpent(float amount) { counts.moneySpent += amount; }
        public void MissionPlayed() { counts.missionsPlayed++; }

        public string Serialise() { return JsonConvert.SerializeObject(counts); }

        public void Deserialise(string values)
        {
            counts = string.IsNullOrEmpty(values) ? new Counts() : JsonConvert.DeserializeObject<Counts>(values) ?? new Counts();
        }
    }
}
