using UnityEngine;
using System.Collections.Generic;
using DragonBones.Objects;
using DragonBones.Core;
using DragonBones.Armatures;

public class BPrefabSpawner : MonoBehaviour 
{
	public List<Transform> prefabs;
}
