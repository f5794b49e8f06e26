/*
 * Drives save-data conflict handling for string data through a UI. A lazily built singleton
 * subscribes to its base's events: a conflict shows a selection view offering local or remote
 * data, finishing destroys that view, and new data outside the title and splash scenes resets to
 * the title screen.
 */
using UnityEngine;
using Renromex.Framework.Templates;
using Renromex.Players;

public class TKDataConflictResolver : DataConflictResolver<string>
{
	private static TKDataConflictResolver _instance;

	ConflictedDataSelectionView dataConflictView;

	public static TKDataConflictResolver Instance {
		get {
			if( _instance == null ){
				_instance = new TKDataConflictResolver();
				// Init runs only with the first instance, so handlers are attached once.
				_instance.Init();
			}
			return _instance;
		}
	}

	void Init ()
	{
		this.NewConflictEvent += HandleNewConflict;
		this.FinishedResolvingEvent += HandleFinishedResolvingEvent;
		NewDataEvent += HandleNewDataEvent;
	}

	void HandleNewConflict (DataConflictException<string> exception)
	{
		if (dataConflictView == null) {
			// The view is loaded from Resources once, kept across scene loads and reused for later
			// conflicts.
			ConflictedDataSelectionView prefab = Resources.Load<ConflictedDataSelectionView> ("DataSyncView");
			dataConflictView = GameObject.Instantiate<ConflictedDataSelectionView> (prefab);
			GameObject.DontDestroyOnLoad (dataConflictView);
		}
		dataConflictView.loading (exception.LocalData, UseLocal, exception.RemoteData, UseRemote);
	}

	void HandleFinishedResolvingEvent ()
	{
		if (dataConflictView != null) {
			GameObject.Destroy (dataConflictView.gameObject);
		}
	}

	void HandleNewDataEvent (object data)
	{
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name != "TitleScene" &&
		    UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name != "RenroMex-Splash") {
			Renromex.Framework.Utils.NKSingleton<Main>.Instance.ResetAndLoadTitleScreen ();
		}
	}

	public static bool allowShowing = true;
}
