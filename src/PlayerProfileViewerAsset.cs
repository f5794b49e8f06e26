/*
 * ScriptableObject that holds a reference to the running player profile so it can be viewed in the
 * inspector. It offers context-menu actions to link that profile and to save it.
 */
using Renromex.Framework.Utils;
using UnityEngine;

public class PlayerProfileViewerAsset : ScriptableObject
{
    public Secure.PlayerProfile _PlayerProfile;


    /// <summary>
    /// The reference is taken before the persistent object is destroyed. This destroy step runs
    /// only in the editor while not playing.
    /// </summary>
    [ContextMenu("Link to game")]
    public void LinkToGameProfile()
    {
        this._PlayerProfile = Secure.PlayerProfile.Instance;

        // destroy the DontDestroyOnLoad object when not playing in the editor
        if (!Application.isPlaying && Application.isEditor)
        {
            GameObject.DestroyImmediate(GameObjectUtil.getDontDestroyOnLoadGameObject());
        }
    }

    /// <summary>
    /// Does nothing when chosen.
    /// </summary>
    [ContextMenu("...")]
    public void MenuNewLine1()
    {
    }

    /// <summary>
    /// Relies on "Link to game" having set _PlayerProfile; otherwise _PlayerProfile is null here.
    /// </summary>
    [ContextMenu("Save Profile")]
    public void SaveProfileMenu()
    {
        _PlayerProfile.Save(false);
    }
}
