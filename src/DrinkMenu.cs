/*
 * Backs one drink button on the selection screen. Awake shows or hides the button's lock child
 * from the shared drinkLocks table, where a true entry means the drink is available. SelectDrink
 * either stores this button's drink properties in GlobalVariables and starts the level scene, or
 * registers the button with MainMenuManager and asks the CMS singleton about a video reward.
 * UnlockDrink marks the entry true and hides the lock.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrinkMenu : MonoBehaviour {

    public int drinkIndex;
    public int foamIndex;
    public bool hasBubbles;
    public int drinkType;

    public bool drinkLocked;

    public GameObject lockHolder;

    void Awake() {
        drinkLocked = true;

        // The first child is taken to be the lock overlay.
        lockHolder = transform.GetChild(0).gameObject;
        if(GlobalVariables.Instance.drinkLocks[drinkIndex]) {
            lockHolder.SetActive(false);
            drinkLocked = false;
        }
    }

    public void SelectDrink() {
        if(!drinkLocked) {
            GlobalVariables.Instance.selectedDrinkSpriteIndex = drinkIndex;
            GlobalVariables.Instance.selectedDrinkFoamIndex = foamIndex;
            GlobalVariables.Instance.selectedDrinkHasBubbles = hasBubbles;
            GlobalVariables.Instance.selectedDrinkType = drinkType;
            SoundManager.soundManager.PlaySound(SoundManager.soundManager.drinkSelected);
            // The sprite of the sibling "DrinkImage" becomes the picture shown on the loading
            // screens in both scenes.
            GlobalVariables.Instance.loadingSprite = transform.parent.Find("DrinkImage").GetComponent<Image>().sprite;
            MainMenuManager.Instance.LoadLevelScene();
        } else {
            // Kept so the reward flow knows which button to unlock.
            MainMenuManager.Instance.unlockingDrink = this;
            ZenvirixCMS.Instance.IsVideoRewardAvailable(5);
        }
    }

    public void UnlockDrink() {
        // GlobalVariables survives scene loads, so the unlock holds for the rest of the session.
        GlobalVariables.Instance.drinkLocks[drinkIndex] = true;
        lockHolder.SetActive(false);
        drinkLocked = false;
    }
}
