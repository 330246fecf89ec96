/*
 * Runs the main menu. Awake plays the hide-loading animation when arriving from the level,
 * switches to menu music, records the scene name and publishes Instance. LoadLevelScene shows the
 * loading overlay for a second before loading "Level". The popup methods play show and hide
 * animations on a popup's first child and deactivate the popup once hiding ends. Escape asks the
 * CMS singleton for its exit interstitial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour {

    public GameObject loadingHolder;

    /// <summary>
    /// Set by a locked DrinkMenu in SelectDrink so a granted reward can unlock that button.
    /// </summary>
    public DrinkMenu unlockingDrink;

    public static MainMenuManager Instance;

    public GameObject videoRewardPopup;
    public GameObject videoNotAvailablePopup;

    public void ShowLoading() {
        loadingHolder.SetActive(true);
        loadingHolder.transform.Find("AnimationHolder/DrinkImage").GetComponent<Image>().sprite = GlobalVariables.Instance.loadingSprite;
        loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("ShowLoading", 0, 0f);
    }

    public void HideLoading() {
        StartCoroutine("HideLoadingCoroutine");
    }

    IEnumerator HideLoadingCoroutine() {
        loadingHolder.SetActive(true);
        loadingHolder.transform.Find("AnimationHolder/DrinkImage").GetComponent<Image>().sprite = GlobalVariables.Instance.loadingSprite;
        loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("HideLoading", 0, 0f);
        yield return new WaitForSeconds(1f);
        loadingHolder.SetActive(false);
    }

    void Awake() {
        if(GlobalVariables.Instance.lastLoadedLevel == "Level") {
            // Arriving from the level, the overlay is already covering the screen and is animated
            // away. Otherwise it is simply hidden.
            HideLoading();
        } else {
            loadingHolder.SetActive(false);
        }

        if(SoundManager.soundManager.gameplayMusic.isPlaying) {
            SoundManager.soundManager.StopGameplayMusic();
        }

        SoundManager.soundManager.PlayMainMenuMusic();

        GlobalVariables.Instance.lastLoadedLevel = "MainMenu";

        // Assigned last in Awake, so code reading Instance from another Awake may run before it is
        // set.
        Instance = this;
    }

    public void LoadLevelScene() {
        StartCoroutine("LoadLevelCoroutine");
    }

    IEnumerator LoadLevelCoroutine() {
        ShowLoading();
        // Gives the ShowLoading animation one second before the scene switch.
        yield return new WaitForSeconds(1f);
        Application.LoadLevel("Level");
    }

    public void ShowVideoRewardPopup() {
        videoRewardPopup.SetActive(true);
        videoRewardPopup.transform.GetChild(0).GetComponent<Animator>().Play("ShowPopup", 0, 0f);
    }

    public void ShowVideoNotAvailablePopup() {
        videoNotAvailablePopup.SetActive(true);
        videoNotAvailablePopup.transform.GetChild(0).GetComponent<Animator>().Play("ShowPopup", 0, 0f);
    }

    public void CloseVideoRewardPopup() {
        StartCoroutine("CloseVideoRewardPopupCoroutine");
    }

    IEnumerator CloseVideoRewardPopupCoroutine() {
        videoRewardPopup.transform.GetChild(0).GetComponent<Animator>().Play("HidePopup", 0, 0f);
        // Waits 0.75 seconds for the HidePopup animation before deactivating the popup.
        yield return new WaitForSeconds(0.75f);
        videoRewardPopup.SetActive(false);
    }

    public void CloseVideoNotAvailablePopup() {
        StartCoroutine("CloseVideoNotAvailablePopupCoroutine");
    }

    IEnumerator CloseVideoNotAvailablePopupCoroutine() {
        videoNotAvailablePopup.transform.GetChild(0).GetComponent<Animator>().Play("HidePopup", 0, 0f);
        yield return new WaitForSeconds(0.75f);
        videoNotAvailablePopup.SetActive(false);
    }

    public void PlayVideoClicked() {
        // Passes the same 5 that DrinkMenu passes to IsVideoRewardAvailable.
        ZenvirixCMS.Instance.ShowVideoReward(5);
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            ZenvirixCMS.Instance.ShowExitInterstitial(ZenvirixCMS.exitInterstitial);
        }
    }
}
