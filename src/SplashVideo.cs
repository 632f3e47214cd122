using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SplashVideo : MonoBehaviour {

	public bool vitalSplash=false;
	public bool pelderixSplash=false;
	public bool titanSplash=false;
	public bool whiplashSplash=false;
	public bool bribeVelSplash = false;

	bool clicked=false;

	void Start () {
	}

	public void clickMethod()
	{
		// The coroutine reaches its first yield before clicked is set, so the scene activates one
		// frame later.
		StartCoroutine(LoadNextScene());
		clicked = true;
		// Stored through PlayerPrefs, so it outlives the scene change.
		PlayerPrefs.SetString ("Coming_From_GP", "No");
	}

	// The coroutine runs on its own at the same time as Update() and loads the scene with build index 1.
	IEnumerator LoadNextScene() {
		// Start an asynchronous operation to load the scene with build index 1.
		AsyncOperation async = SceneManager.LoadSceneAsync(1);
		// Don't let the Scene activate until you allow it to.
		async.allowSceneActivation = false;
		// Keep waiting while the load is not complete and the click has not been registered yet.
		while (!async.isDone && !clicked)
		{
			yield return null;
		}
		// Allow the new scene to finish loading.
		async.allowSceneActivation = true;
	}
}
