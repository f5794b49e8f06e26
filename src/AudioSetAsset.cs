using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset storing a set of audio clips that have similar effect but are not the same.
/// A random clip will be selected from the set each time the set is used.
/// </summary>
public class AudioSetAsset : ScriptableObject
{
    public List<AudioClip> audioClips;
}
