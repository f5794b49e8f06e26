/*
 * Points the tutorial's shared select-unit arrow at a battle grid cell and darkens the background
 * while the state is active, hiding both again on exit. The cell's world spawn position for row
 * and column, taken from the enemy or player team and shifted by offset, is projected to viewport
 * coordinates and then mapped into the tutorial canvas.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

    public class ACSpawnUIClickUnitCellBehaviour : StateMachineBehaviour
    {
        public Transform prefab;

        public int row;

        public int column;
        private RectTransform arrowInstance;
        public Vector3 offset = new Vector3(0f,0f,0f);
        public bool enemyTeam = true;
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

            
            var gameControllerView = GameObject.FindObjectOfType<BGameControllerView>();
            
            var team = enemyTeam ? gameControllerView.enemyTeam : gameControllerView.playerTeam;
            Vector3 selectLoc = team.GetSpawnPos(row,column,0);
            selectLoc += offset;

                arrowInstance = BNewTutorialManager.Instance.selectUnitArrow;

            
                var cameras = new Camera[Camera.allCamerasCount];
		        Camera.GetAllCameras(cameras);    
                // This takes the second camera from Unity's enabled-camera list, so at least two
                // cameras must be active.
                var finalCamera = cameras[1];

                var viewPointBox = finalCamera.WorldToViewportPoint(selectLoc);
                var parentRect = BNewTutorialManager.Instance.canvas.GetComponent<RectTransform>();
                // Maps the viewport point to an offset from the canvas centre. For example, on a
                // 1920 by 1080 canvas, viewport (0.75, 0.5) gives (1440 - 960, 540 - 540) = (480,
                // 0).
                Vector2 screenPointBox = new Vector2(((viewPointBox.x*parentRect.sizeDelta.x)  - parentRect.sizeDelta.x*0.5f), 
                    ((viewPointBox.y*parentRect.sizeDelta.y) - parentRect.sizeDelta.y*0.5f));


                arrowInstance.anchoredPosition = screenPointBox;
                arrowInstance.gameObject.SetActive(true);
                BNewTutorialManager.Instance.blackBG.gameObject.SetActive(true);
            
        }

        /// <summary>
        /// Only hides the shared arrow and background; nothing was instantiated, so nothing is
        /// destroyed.
        /// </summary>
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            arrowInstance.gameObject.SetActive(false);
            BNewTutorialManager.Instance.blackBG.gameObject.SetActive(false);
        }
    }
