/*
 * Animator state behaviour with no overrides, so it adds nothing to its state.
 */
using UnityEngine;

public class ACShowClickHereCombatSoulSkillBehaviour : StateMachineBehaviour 
{

}
