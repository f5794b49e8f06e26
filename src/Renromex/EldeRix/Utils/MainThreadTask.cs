/*
 * Runs one stored action from a new GameObject's Update and then removes that GameObject;
 * RunOnMainThread keeps the first action and ignores later ones.
 */
using UnityEngine;
using System;

namespace Renromex.EldeRix.Utils
{
    public class MainThreadTask : MonoBehaviour
    {
        public MainThreadTask()
        {

        }

        public static MainThreadTask CreateNew()
        {
            GameObject gameObject = new GameObject();
            return gameObject.AddComponent<MainThreadTask>();
        }

        Action doneAction;

        public void RunOnMainThread(System.Action action)
        {
            if (doneAction == null)
                doneAction = action;
        }

        public virtual void Update()
        {
            if (doneAction != null)
            {
                // Unity defers the destruction to the end of the frame, so the action below still
                // runs.
                Destroy(gameObject);
                doneAction();
            }
        }

       
    }
}
