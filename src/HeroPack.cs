using System;
using System.Collections.Generic;

[System.Serializable]
public class HeroPack {

	public int packIndex;

	public UnitCode heroCode;
	public bool bought;

	public int shopItemID = -1;

	public HeroPack() {

	}

	public void RollNewPack(Secure.PlayerProfile profile, DataAsset data, List<UnitCode> dontUseHeroes) {
		bought = false;

		List<Hero> possibleHeroes = new List<Hero>(profile.heroes);
		foreach (UnitCode code in dontUseHeroes) {
			possibleHeroes.RemoveAll(hero => hero.unitCode == code);
		}

		// don't allow Common or Uncommon in the secondary loot pack.
		if (packIndex == 1) {
			possibleHeroes.RemoveAll(hero => hero.Rarity == Rarity.Common);
			possibleHeroes.RemoveAll(hero => hero.Rarity == Rarity.Uncommon);
			// user has no possible heroes that aren't restricted, use restricted ones
			if (possibleHeroes.Count == 0) {
				possibleHeroes = new List<Hero>(profile.heroes);
				foreach (UnitCode code in dontUseHeroes) {
					possibleHeroes.RemoveAll(hero => hero.unitCode == code);
				}
			}
		}

		// if there are no possible heroes even without the restrictions, set to None
		if (possibleHeroes.Count == 0) {
			heroCode = UnitCode.None;
			return;
		}

		Hero hero = possibleHeroes[UnityEngine.Random.Range(0, possibleHeroes.Count)];

		heroCode = hero.unitCode;
		shopItemID = data.def.GetAnAvailableHeroPack(hero, (int)profile.lordLevel);
	}

	public bool IsUnlocked() {
		return (packIndex != 1 || (packIndex == 1 && Renromex.Framework.Utils.NKDontDestroySingleton<Renromex.Framework.ThingToSaveSpendingAndMissions>.getSingleton().MoneySpentAmount >= 9.95 &&
					!BNewTutorialManager.Instance.processingTutorial));
	}
}
