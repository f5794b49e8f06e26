/*
 * Reuses the end-of-skill behaviour unchanged under its own type name.
 */
using UnityEngine;

public class ACEndSoulSkillBehaviour : ACEndSkillBehaviour {}
