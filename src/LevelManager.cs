/*
 * Runs the drink scene. Awake copies the selection from GlobalVariables, picks a random
 * background, sets up foam, bubbles and sprite, and starts the fill through DrinkControlls. It
 * also switches music and plays the hide-loading animation when arriving from the menu. Fruits are
 * spawned under random spawner children and counted in currentFruitsInGlass, which Fruit and
 * DrinkControlls also use. backPressed blocks leaving until the arrival animation ends, and then
 * blocks a second exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LevelManager : MonoBehaviour {

    public Transform fruitSpawners;
    public GameObject[] fruits;
    /// <summary>
    /// SpawnFruit refuses further fruit once the count reaches this cap.
    /// </summary>
    const int maxFruits = 20;
    public int currentFruitsInGlass;

    public Image drinkImage;
    public GameObject[] foams;
    public Sprite[] drinkSprites;

    public Image backgroundImage;
    public Sprite[] backgroundSprites;

    public DrinkControlls drinkController;

    public int selectedDrinkSpriteIndex;
    public int selectedDrinkFoamIndex;
    public bool selectedDrinkHasBubbles;

    public int selectedDrinkType;

    public GameObject bubblesHolder;

    public GameObject UIHolder;

    public static LevelManager Instance;
    
    public Animator maxFruitReachedAnimator;

    bool firstTimeBackground;
    
    bool fruitsMenuOpen;
    public Animator fruitsMenuAnimator;

    bool backgroundsMenuOpen;
    public Animator backgroundssMenuAnimator;

    public bool backPressed;

    public GameObject loadingHolder;

    void Awake() {
        Instance = this;
        // Blocks BackToDrinkSelection until HideLoadingCoroutine clears it, or right away when
        // there is no arrival animation.
        backPressed = true;
        UIHolder.SetActive(true);
        // firstTimeBackground is still false here, so this first call plays no click and no
        // interstitial.
        SetBackground(Random.Range(0, backgroundSprites.Length));
        selectedDrinkSpriteIndex = GlobalVariables.Instance.selectedDrinkSpriteIndex;
        selectedDrinkFoamIndex = GlobalVariables.Instance.selectedDrinkFoamIndex;
        selectedDrinkHasBubbles = GlobalVariables.Instance.selectedDrinkHasBubbles;
        selectedDrinkType = GlobalVariables.Instance.selectedDrinkType;
        currentFruitsInGlass = 0;
        // The selected* fields must be copied before this, because LoadDrink reads them.
        LoadDrink();

        if(GlobalVariables.Instance.lastLoadedLevel == "MainMenu") {
            HideLoading();
        } else {
            loadingHolder.SetActive(false);
            backPressed = false;
        }

        if(SoundManager.soundManager.mainMenuMusic.isPlaying) {
            SoundManager.soundManager.StopMainMenuMusic();
        }

        SoundManager.soundManager.PlayGameplayMusic();

        GlobalVariables.Instance.lastLoadedLevel = "Level";

    }

    public void LoadDrink() {
        drinkController.canDrink = false;
        drinkController.isFilling = true;

        if(selectedDrinkHasBubbles) {
            bubblesHolder.SetActive(true);
        } else {
            bubblesHolder.SetActive(false);
        }

        for(int i = 0; i < foams.Length; i++) {
            foams[i].SetActive(false);
        }

        foams[selectedDrinkFoamIndex].SetActive(true);
        // Must be assigned before RefillDrink, whose coroutine moves foamHolder before its first
        // yield.
        drinkController.foamHolder = foams[selectedDrinkFoamIndex];
        drinkImage.sprite = drinkSprites[selectedDrinkSpriteIndex];

        drinkController.RefillDrink();
    }

    public void SpawnFruit(int i) {
        if(currentFruitsInGlass < maxFruits) {
            // The int overload excludes childCount, so any spawner child can be picked.
            int randomSpawner = Random.Range(0, fruitSpawners.childCount);
            Instantiate(fruits[i], fruitSpawners.GetChild(randomSpawner));
            currentFruitsInGlass++;
        } else {
            maxFruitReachedAnimator.Play("MaxFruitReached", 0, 0f);
        }

        // Runs whether or not a fruit was spawned.
        ZenvirixCMS.Instance.ShowInterstitial(ZenvirixCMS.addFruitInterstitial);

        SoundManager.soundManager.PlaySound(SoundManager.soundManager.buttonClick);
    }

    /// <summary>
    /// Destroys every fruit and sets currentFruitsInGlass back to zero.
    /// </summary>
    public void DestroyAllFruits() {
        for(int i = 0; i < fruitSpawners.childCount; i++) {
            if(fruitSpawners.GetChild(i).childCount > 0) {
                foreach(Transform fruit in fruitSpawners.GetChild(i)) {
                    // Destroy takes effect at the end of the frame, so the children being iterated
                    // stay in place during the loop.
                    Destroy(fruit.gameObject);
                }
            }
        }        
        currentFruitsInGlass = 0;
    }

    public void SetBackground(int backgroundIndex) {
        backgroundImage.sprite = backgroundSprites[backgroundIndex];
        if(firstTimeBackground) {
            SoundManager.soundManager.PlaySound(SoundManager.soundManager.buttonClick);
            ZenvirixCMS.Instance.ShowInterstitial(ZenvirixCMS.backgroundChangeInterstitial);
        }
        if(!firstTimeBackground) {
            // After the silent first call in Awake, later calls play the click and the
            // interstitial.
            firstTimeBackground = true;
        }
    }

    public void ToggleFruits() {
        if(fruitsMenuOpen) {
            fruitsMenuOpen = false;
            fruitsMenuAnimator.Play("HideMenu", 0, 0f);
        } else {
            fruitsMenuOpen = true;
            fruitsMenuAnimator.Play("ShowMenu", 0, 0f);
        }

        SoundManager.soundManager.PlaySound(SoundManager.soundManager.buttonClick);
    }

    public void ToggleBackgrounds() {
        if(backgroundsMenuOpen) {
            backgroundsMenuOpen = false;
            backgroundssMenuAnimator.Play("HideMenu", 0, 0f);
        } else {
            backgroundsMenuOpen = true;
            backgroundssMenuAnimator.Play("ShowMenu", 0, 0f);
        }

        SoundManager.soundManager.PlaySound(SoundManager.soundManager.buttonClick);
    }

    public void BackToDrinkSelection() {
        if(!backPressed) {
            backPressed = true;

            // Stops the fizz loop and any fill sound in case the player leaves mid-drink or
            // mid-fill.
            if(selectedDrinkType == 1) {
                SoundManager.soundManager.StopSound(SoundManager.soundManager.sodaSound);
            } else if(selectedDrinkType == 2) {
                SoundManager.soundManager.StopSound(SoundManager.soundManager.beerSound);
            }

            if(selectedDrinkType == 0) {
                SoundManager.soundManager.StopSound(SoundManager.soundManager.fillingDrinkRegular);
            } else if(selectedDrinkType == 1) {
                SoundManager.soundManager.StopSound(SoundManager.soundManager.fillingDrinkSoda);
            } else if(selectedDrinkType == 2) {
                SoundManager.soundManager.StopSound(SoundManager.soundManager.fillingDrinkBeer);
            }

            StartCoroutine("BackToDrinkSelectCoroutine");
        }
    }

    IEnumerator BackToDrinkSelectCoroutine() {
        ShowLoading();
        // Gives the loading animation a second before the scene switch.
        yield return new WaitForSeconds(1f);
        Application.LoadLevel("MainMenu");
    }

    void Update() {
        if(Input.GetMouseButtonDown(0)) {
            // Only a tap that leaves no UI element selected toggles the UI panel, so button
            // presses do not hide it.
            if(EventSystem.current.currentSelectedGameObject == null) {
                if(UIHolder.activeInHierarchy) {
                    UIHolder.SetActive(false);
                } else {
                    UIHolder.SetActive(true);
                }
            }
        }

        if(Input.GetKeyDown(KeyCode.Escape)) {
            BackToDrinkSelection();
        }
    }

    public void ShowLoading() {
        loadingHolder.SetActive(true);
        // Uses the sprite stored by DrinkMenu.SelectDrink so the loading screen shows the chosen
        // drink.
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
        // Leaving is allowed only after the arrival animation has had its second.
        backPressed = false;
    }
}
