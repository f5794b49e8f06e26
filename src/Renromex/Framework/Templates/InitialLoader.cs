using Renromex.Framework.Utils;
using UnityEngine;

namespace Renromex.Framework.Templates
{
    /// <summary>
    /// Class instantiated when the application is first launched.
    /// </summary>
    public class InitialLoader : MonoBehaviour
    {
        public GameObject ACTPrefab;
        
        private void Awake()
        {
            // Call the Initialise implementation function
            NKSingleton<Main>.Instance.Initialise();
        }
    }
}
