/*
 * Declares ExploreRewardDef as an empty class with no members.
 */
using UnityEngine;

public class ExploreRewardDef {}
