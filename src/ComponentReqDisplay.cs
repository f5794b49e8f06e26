/*
 * Shows the crafting components a recipe needs, with one ComponentVis per component type. On the
 * first SetComponents call it clears the parent and builds one entry from the prefab for every
 * ComponentType value except the first. Each call then shows, with its quantity, every entry whose
 * type appears in the list, and hides the rest.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Secure;

public class ComponentReqDisplay : MonoBehaviour
{
    public GameObject compParent;
    public GameObject compPrefab;

    private bool init;

    private void Init()
    {
        foreach (Transform child in compParent.transform)
        {
            Destroy(child.gameObject);
        }

        System.Array comps = System.Enum.GetValues(typeof(ComponentType));
        // The loop starts at 1, so the first ComponentType value never gets an entry.
        for (int i = 1; i < comps.Length; i++)
        {
            GameObject compObj = Instantiate(compPrefab);
            compObj.transform.SetParent(compParent.transform, false);

            ComponentVis compDisp = compObj.GetComponent<ComponentVis>();
            compDisp.Init((ComponentType)comps.GetValue(i));
        }

        init = true;
    }

    public void SetComponents(List<CraftingComponentInventory> comps)
    {
        if (!init)
        {
            Init();
        }

        foreach (Transform child in compParent.transform)
        {
            ComponentVis compDisp = child.gameObject.GetComponent<ComponentVis>();

            bool exists = false;

            foreach (CraftingComponentInventory comp in comps)
            {
                // Children without a ComponentVis never match and end up hidden. The first
                // matching list item supplies the quantity.
                if (compDisp != null && compDisp.GetCompType() == comp.componentType)
                {
                    exists = true;

                    child.gameObject.SetActive(true);
                    compDisp.UpdateVis((int)comp.qty);
                    break;
                }
            }

            if (!exists)
            {
                child.gameObject.SetActive(false);
            }
        }
    }
}
