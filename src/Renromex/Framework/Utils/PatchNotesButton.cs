/*
 * Shows the current version title whenever the button is enabled. On click, it loads the
 * PatchNotesView prefab from Resources and instantiates it, so each click creates a separate view.
 */
using Renromex.Framework.LiNK.SKU;
using Renromex.LiNK.Utils;
using TMPro;
using UnityEngine;

namespace Renromex.Framework.Utils
{
    public class PatchNotesButton : MonoBehaviour
    {
        public TextMeshProUGUI statusDisplay;

        void OnEnable()
        {
            if (statusDisplay != null)
            {
                statusDisplay.text = NKDontDestroySingleton<SKUSettingsManager>.getSingleton().Versions.currentTitle;
            }
        }

        public void OpenPatchNotes()
        {
            PatchNotesView prefab = Resources.Load<PatchNotesView>("PatchNotesView");
            Instantiate(prefab);
        }
    }
}
