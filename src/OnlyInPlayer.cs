/*
 * On Awake, activates every listed GameObject when running outside the Unity Editor. Inside the
 * Editor their state is not changed.
 */
using UnityEngine;

public class OnlyInPlayer : MonoBehaviour {
    public GameObject[] objects;

    void Awake()
    {
        if (!Application.isEditor) {
            for (int i = 0; i < objects.Length; ++i) {
                objects[i].SetActive(true);
            }
        }
    }
}
