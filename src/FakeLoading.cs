/*
 * Keeps one loading overlay alive across scenes. When the app is paused while showFakeLoading is
 * set, it shows the overlay, tells the CMS singleton, and hides it again after
 * fakeLoadingRemovalTimer seconds through Invoke. SetShowFakeLoading turns the behaviour on and
 * dismisses any overlay already showing. After each scene load the overlay's two children are
 * moved to 1 unit in front of the new main camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FakeLoading : MonoBehaviour {

    /// <summary>
    /// Seconds before the overlay hides itself after a pause.
    /// </summary>
    public static int fakeLoadingRemovalTimer = 8;

    private static FakeLoading instance;

    public static bool showFakeLoading;

    public static FakeLoading Instance {
        get {
            if(instance == null) {
                // Found lazily on first access and cached.
                instance = FindObjectOfType(typeof(FakeLoading)) as FakeLoading;

            }
            return instance;
        }
    }

    void OnEnable() {
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    void OnDisable() {
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }

    void OnLevelLoaded(Scene scene, LoadSceneMode mode) {
        
        // The comparison checks only the first child's z, and both children are moved together.
        if(transform.GetChild(0).GetChild(0).position.z != Camera.main.transform.position.z + 1) {
            Transform loadingTextHolder = transform.GetChild(0).GetChild(0);

            Vector3 loadingPosition = new Vector3(0, 0, Camera.main.transform.position.z + 1);
            transform.GetChild(0).GetChild(1).position = loadingPosition;
            loadingTextHolder.position = loadingPosition;
        }
    }

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    void DisableFakeLoadingPopup() {
        transform.GetChild(0).gameObject.SetActive(false);
        ZenvirixCMS.Instance.CMSLoadingHidden();
    }
    
    void OnApplicationPause(bool status) {
        if(status) {
            if(showFakeLoading) {
                // Cancelling first means repeated pauses restart the full countdown instead of
                // stacking hide calls.
                CancelInvoke("DisableFakeLoadingPopup");
                transform.GetChild(0).gameObject.SetActive(true);
                Invoke("DisableFakeLoadingPopup", fakeLoadingRemovalTimer);
                ZenvirixCMS.Instance.CMSLoadingStarted();
            }
        }
    }

    public void SetShowFakeLoading() {
        if(!showFakeLoading) {
            // Within this file the flag is only ever set to true.
            showFakeLoading = true;
        }

        if(transform.GetChild(0).gameObject.activeSelf) {
            CancelInvoke("DisableFakeLoadingPopup");
            DisableFakeLoadingPopup();
        }
    }
}
