/*
 * LoadMenus asks the SceneLoadHelper singleton to load the scene named "MenusScene", for example
 * when called from a UI event.
 */
using Renromex.Framework.LiNK;
using Renromex.Framework.Utils;
using UnityEngine.SceneManagement;
using Renromex.Framework.LiNK.SKU;

public class TestTest : UnityEngine.MonoBehaviour
    {
        public  void LoadMenus()
        {
            NKDontDestroySingleton<SceneLoadHelper>.getSingleton().LoadLevel("MenusScene", true, false);
        }
    }
