/*
 * Runs scene changes behind a full-screen fade. The persistent SceneLoadHelper starts one
 * coroutine per request, which covers the screen, unloads the current scene and unused assets, and
 * can show an interstitial. It then loads the target through a SceneLoadProgressChecker, which
 * callers poll for a 0–1 progress value. TransitionScreen owns the fade, a random unlocked tip, a
 * percentage label and a looping sprite animation, and is driven only through show and hide. The
 * loaded scene name and the request in flight are shared state: a request for another scene
 * cancels the running one, and a repeat of the same name is ignored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Renromex.Framework.Utils
{
	/// <summary>
	/// Scene management module to support scene loading, progress detecting
	/// and level loading transition.
	/// </summary>
	public class SceneLoadHelper : NKDontDestroySingleton<SceneLoadHelper>
	{
		#region Member functions

		/// <summary>
		/// Loads the canvas prefab once and parents it under this persistent object with
		/// worldPositionStays false, so the UI keeps its own layout. If the resource is missing,
		/// _transitionWindow stays null and loads run with no fade.
		/// </summary>
		protected override void OnInit()
		{
			// instantiate a transition window
			UnityEngine.Object resource = Resources.Load ("Transition Canvas");
			if (resource != null)
			{
				GameObject transitionWindowObj = ((GameObject)Instantiate(resource));
				_transitionWindow = transitionWindowObj.GetComponent<TransitionScreen> ();
				_transitionWindow.transform.SetParent (gameObject.transform, false);
			}

		}
		#endregion

		#region Scene Loading Helper functions

		#region member functions and variables
		//the default loadingScreen window
		private TransitionScreen _transitionWindow;

		//the loaded level 
		public string loadedLevel;
		/// <summary>
		/// The running StartLoadLevel coroutine, kept so that a later LoadLevel can stop it.
		/// </summary>
		private IEnumerator _currentLoadLevelProcessor;
		/// <summary>
		/// Name of the scene being loaded, or empty when idle; LoadLevel compares against it to
		/// drop repeat requests.
		/// </summary>
		private string _currentlyLoading = string.Empty;

		/// <summary>
		/// Loads the level.
		/// The level will be loaded inside a Coroutine, and will be
		/// returned right away when called. To check the status of
		/// the loading use the getProgress from the returned object.
		/// When got 1 (0~1), the load process will be done. Call
		/// showLevel to display the loaded scene.
		/// </summary>
		/// <returns>The level.</returns>
		/// <param name="sceneName">Scene name.</param>
		/// <param name="showWhenLoaded">If set to <c>true</c> show when loaded.</param>
		public SceneLoadProgressChecker LoadLevel(string sceneName, bool showWhenLoaded = true, bool showAdsBetweenTransition = false) {
			// A request for the scene that is already loading returns null instead of a checker,
			// so callers must handle null.
			if(_currentlyLoading != sceneName){
				if(_currentLoadLevelProcessor != null) {
					// Stopping the old coroutine skips its final bookkeeping, so loadedLevel keeps
					// its earlier value and the new run unloads that scene.
					StopCoroutine(_currentLoadLevelProcessor);
					_currentLoadLevelProcessor = null;
				}

				SceneLoadProgressChecker checker = new SceneLoadProgressChecker ();

				_currentlyLoading = sceneName;

				_currentLoadLevelProcessor = StartLoadLevel (checker, sceneName, showWhenLoaded, showAdsBetweenTransition);

				StartCoroutine (_currentLoadLevelProcessor);

				return checker;
			}

			return null;
		}

		/// <summary>
		/// The steps run in a fixed order. The screen is covered before anything is unloaded,
		/// memory is reclaimed before the new load starts, and the screen is uncovered only after
		/// the checker's loop ends.
		/// </summary>
		private IEnumerator StartLoadLevel(SceneLoadProgressChecker checker, string sceneName, bool showWhenLoaded, bool showAdsBetweenTransition){
			if (_transitionWindow != null && showWhenLoaded) {
				yield return StartCoroutine(_transitionWindow.show (checker));
			}

			// unload the scene
			if (loadedLevel == null) {
				Scene loadScene = SceneManager.GetActiveScene();
				loadedLevel = loadScene.name;
			}

			AsyncOperation unloadScene = SceneManager.UnloadSceneAsync (loadedLevel);

			// If UnloadSceneAsync returns null this wait is skipped; otherwise it waits one frame
			// at a time until the unload is done.
			while (unloadScene != null) {
				if(unloadScene.isDone)
					break;
				yield return null;
			}

			AsyncOperation unloadAssets = Resources.UnloadUnusedAssets ();
			
			while (unloadAssets != null) {
				if(unloadAssets.isDone)
					break;
				yield return null;
			}

			// Forces a managed collection while the screen is still covered and the unloaded
			// assets have been released.
			GC.Collect();

			// Start Showing and Check the loadlevel separately
			if (showAdsBetweenTransition) {
				yield return StartCoroutine (AdsHelper.getSingleton().ShowInterstitialIfReady());
			}

			// Activation follows showWhenLoaded. When it is false, Unity holds the load at 0.9
			// progress without activating the scene until showLoadedLevel is called.
			checker.startOperation (SceneManager.LoadSceneAsync (sceneName), showWhenLoaded);

			// start checking the progress without showing it
			// this magick will happend after the scene got loaded while
			// scripts attached the scene is still running the awake function
			yield return StartCoroutine (checker.ProgressChecker(sceneName));

			if (_transitionWindow != null && showWhenLoaded) {
				yield return StartCoroutine(_transitionWindow.hide ());
			}

			// The new scene becomes the one to unload next time, and the helper is marked idle, so
			// any name, this one included, can be requested again.
			loadedLevel = _currentlyLoading;
			_currentlyLoading = string.Empty;
			_currentLoadLevelProcessor = null;
		}
	}

	/// <summary>
	/// A object for loading async checking and displaying.
	/// </summary>
	public class SceneLoadProgressChecker {
		private AsyncOperation _loadingOperation;

		/// <summary>
		/// Must run before the checker is useful. Until then the operation is null, getProgress
		/// returns 0 and ProgressChecker ends at once.
		/// </summary>
		public void startOperation(AsyncOperation operation, bool showWhenLoaded){
			_loadingOperation = operation;
			_loadingOperation.allowSceneActivation = showWhenLoaded;
		}

		/// <summary>
		/// Polls every 0.1 seconds instead of every frame. It stops at isDone when activation is
		/// allowed, or at progress 0.9, where Unity halts a held load.
		/// </summary>
		public IEnumerator ProgressChecker(string sceneName) {
			while (_loadingOperation != null) {
				if(_loadingOperation.allowSceneActivation) {
					if(_loadingOperation.isDone)	break;
				} else if(_loadingOperation.progress >= 0.9f) break;
				yield return new WaitForSeconds(0.1f);
			}
		}

		/// <summary>
		/// Gets the progress of loading.
		/// the progress will be between 0~1
		/// if the scene is show upon loaded, progress 0~0.5 will be
		/// loading, meaning allowSceneActivation is false
		/// 0.5~1 will be doing other things, meaning allowSceneActivation
		/// is true.
		/// if the scene is not show upon loaded, 0~0.9 will be loading, and
		/// 0.9~1 will be the normal Awake and Start functions.
		/// </summary>
		/// <returns>The progress.</returns>
		public float getProgress(){
			// Maps raw progress onto a later band. With activation allowed, raw 0.4 gives 0.4 ×
			// 0.5 + 0.5 = 0.7. With activation held, raw 0.9 gives 0.45 + 0.55 = 1.0. Before
			// startOperation the result is 0, so the label jumps from 0% to at least 50%.
			if (_loadingOperation == null)
				return 0.0f;
			else if(_loadingOperation.allowSceneActivation)
				return _loadingOperation.progress * 0.5f + 0.5f;
			else
				return _loadingOperation.progress * 0.5f + 0.55f;
		}

		/// <summary>
		/// Intends to hide and show the current level separately.
		/// Should only be called when the loaded scene is not shown
		/// upon loaded.
		/// </summary>
		public void showLoadedLevel(){
			// Lets Unity activate a held scene; does nothing before startOperation.
			if (_loadingOperation != null)
				_loadingOperation.allowSceneActivation = true;
		}

	}
	#endregion

	#region LoadLevel transition window
	/// <summary>
	/// Fades a full-screen block-out image in and out using unscaled time, so the fade still runs
	/// when Time.timeScale is 0. The tip, loading label and animation are shown only while the
	/// block-out is fully opaque.
	/// </summary>
	public class TransitionScreen : MonoBehaviour{
		#region member variables
		private IEnumerator _checkLoading;
		public UnityEngine.UI.Image blockOutImage;
		private float _time;
		private IEnumerator _fadeIn;
		private IEnumerator _fadeOut;
		public TMPro.TextMeshProUGUI loadingDisplay;
		public TMPro.TextMeshProUGUI tipTxt;
		public UnityEngine.UI.Image displayContainer; //holding all the explration sprites

		public Sprite[] animations;
		private int _index = 0;
		/// <summary>
		/// Fade length in seconds, used for both directions.
		/// </summary>
		private float _fadingInterval = 0.5f;

		#endregion


		/// <summary>
		/// The block-out starts hidden, so the screen stays clear until the first show.
		/// </summary>
		private void Awake() {
			blockOutImage.gameObject.SetActive (false);
		}

		#region transition
		/// <summary>
		/// Covers the screen. It stops any uncovering fade and starts the label loop once. The
		/// covering fade runs only if none has run since the last hide, so a second show before
		/// hide returns without fading again.
		/// </summary>
		public IEnumerator show(SceneLoadProgressChecker checker) {
			tipTxt.text = "";

			// The tip is filled only when both the data asset and the player profile exist;
			// otherwise the tip label stays blank.
			if (DataAsset.Instance && Secure.PlayerProfile.Instantiated) {
				var TipList = DataAsset.Instance.def.GetUnlockedTips((int)Secure.PlayerProfile.Instance.lordLevel);
				var randomIndex = UnityEngine.Random.Range (0, TipList.Count);
				var randomTip = TipList [randomIndex];
				tipTxt.text = Localization.Instance.GetText ("TransitionScreen.Tip") + ": " + randomTip.TipString;
			}

			if (_fadeIn != null) {
				StopCoroutine (_fadeIn);
				_fadeIn = null;
			}

			if (_checkLoading == null) {
				_checkLoading = checkLoading (checker);
				StartCoroutine (_checkLoading);
			}

			if (_fadeOut == null) {
				_fadeOut = fadeOut ();
				yield return StartCoroutine (_fadeOut);
			}

		}



		/// <summary>
		/// Raises alpha linearly from 0 to 1 over _fadingInterval; 0.25 s into a 0.5 s fade the
		/// alpha is 0.5. The last frame can stop short of 1, so alpha is set to 1 after the loop,
		/// before the labels reappear.
		/// </summary>
		private IEnumerator fadeOut() {
			_time = 0;
			loadingDisplay.gameObject.SetActive (false);
			displayContainer.gameObject.SetActive (false);
			tipTxt.gameObject.SetActive (false);

			if (blockOutImage != null) {
				blockOutImage.gameObject.SetActive (true);
				
				Color blockOutImageColor = blockOutImage.color;
				blockOutImageColor.a = 0;
	
				blockOutImage.color = blockOutImageColor;
	
				while (_time < _fadingInterval) {
					blockOutImageColor.a = _time / _fadingInterval;
					blockOutImage.color = blockOutImageColor;

					_time += Time.unscaledDeltaTime;

					yield return null;
				}
	
				blockOutImageColor.a = 1f;
				blockOutImage.color = blockOutImageColor;
			}
			loadingDisplay.gameObject.SetActive (true);
			displayContainer.gameObject.SetActive (true);
			tipTxt.gameObject.SetActive (true);
		}

		/// <summary>
		/// Stops the covering fade and the label loop, then runs the uncovering fade unless one is
		/// already set. _fadeIn stays set afterwards, so only a later show clears it and lets the
		/// next hide fade again.
		/// </summary>
		public IEnumerator hide() {
			//stop the the fade out and loading processes
			if (_fadeOut != null) {
				StopCoroutine (_fadeOut);
				_fadeOut = null;
			}

			if (_checkLoading != null) {
				StopCoroutine (_checkLoading);
				_checkLoading = null;
			}

			//check if fade in has been started, starts it if not
			if (_fadeIn == null) {
				_fadeIn = fadeIn ();
				yield return StartCoroutine (_fadeIn);
			}

		}

		/// <summary>
		/// Hides the labels first, lowers alpha from 1 to 0 (0.75 at 0.125 s into a 0.5 s fade),
		/// then deactivates the image so it is no longer drawn.
		/// </summary>
		private IEnumerator fadeIn() {
			_time = 0;
			loadingDisplay.gameObject.SetActive (false);
			displayContainer.gameObject.SetActive (false);
			tipTxt.gameObject.SetActive (false);

			if (blockOutImage != null) {
				Color blockOutImageColor = blockOutImage.color;
				blockOutImageColor.a = 1f;

				blockOutImage.color = blockOutImageColor;

				while (_time < _fadingInterval) {
					blockOutImageColor.a = 1f - (_time / _fadingInterval);
					blockOutImage.color = blockOutImageColor;
					
					_time += Time.unscaledDeltaTime;

					yield return null;
				}

				blockOutImageColor.a = 0f;
				blockOutImage.color = blockOutImageColor;

				blockOutImage.gameObject.SetActive(false);
			}
		}
		#endregion
		/// <summary>
		/// Runs until hide stops it, refreshing the label and advancing one animation frame about
		/// every 0.033 s, roughly 30 frames a second.
		/// </summary>
		protected virtual IEnumerator checkLoading(SceneLoadProgressChecker checker) {
			while(true){

				if (checker != null)
					loadingDisplay.text = Localization.Instance.GetFormatedText ("TransitionScreen.Loading", "Percent", ((int)(checker.getProgress() * 100)).ToString () + "%");
				else
					loadingDisplay.text = Localization.Instance.GetFormatedText ("TransitionScreen.Loading", "Percent", "100%");
				displayContainer.sprite = animations [_index];

				// _index persists between loads, so the animation resumes where it last stopped
				// instead of at frame 0.
				_index++;
				if (_index >= animations.Length )
					_index = 0;

				yield return new WaitForSeconds(0.033f);
			}
		}
	}
	#endregion

	#endregion
}
