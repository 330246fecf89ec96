/*
 * Fills a progress bar over about four seconds and then loads the main menu, showing the CMS start
 * interstitial first if it reports ready. The black image is enabled just before the load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadScript : MonoBehaviour {

	public Image progressBarImage;
	public Image blackImage;

	void Start () {
		StartCoroutine("LoadMainSceneCoroutine");
	}
	
	IEnumerator LoadMainSceneCoroutine() {
		float timer = 0;
		while(timer < 4f) {
			// Each step adds deltaTime/4, so the bar is near full after four seconds of
			// accumulated time.
			progressBarImage.fillAmount += Time.deltaTime/4;
			yield return new WaitForSeconds(Time.deltaTime);
			timer += Time.deltaTime;
		}

        if(ZenvirixCMS.startInterstitialReady) { ZenvirixCMS.Instance.ShowStartInterstitial(ZenvirixCMS.START_INTERSTITIAL_ID); }

		blackImage.enabled = true;
		SceneManager.LoadScene ("MainMenu");
	}
}
