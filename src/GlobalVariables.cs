/*
 * Holds the drink selection, the loading sprite, the last scene name and the unlock table across
 * scene loads. Awake publishes Instance and marks the object DontDestroyOnLoad. Other scripts read
 * Instance in their own Awake, so this object must exist in an earlier scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalVariables : MonoBehaviour {

    public int selectedDrinkSpriteIndex = 1;
    public int selectedDrinkFoamIndex = 2;
    public bool selectedDrinkHasBubbles;

    public int selectedDrinkType;

    public Sprite loadingSprite;
    /// <summary>
    /// Compared by LevelManager and MainMenuManager to decide whether to play the hide-loading
    /// animation on arrival.
    /// </summary>
    public string lastLoadedLevel;

    public bool[] drinkLocks;
    public int unlockingDrinkIndex;

    public static GlobalVariables Instance;

    void Awake() {
        lastLoadedLevel = "Splash";

        // 27 entries, one per drinkIndex. True means available.
        drinkLocks = new bool[27];
        for(int i = 0; i < drinkLocks.Length; i++) {
            drinkLocks[i] = false;
        }

        int randomDrink = 0;
        // Redraws whenever a pick is already true, so exactly 9 distinct drinks start available.
        while(randomDrink < 9){
            int tempDrinkIndex = Random.Range(0, drinkLocks.Length);
            if(!drinkLocks[tempDrinkIndex]) {
                drinkLocks[tempDrinkIndex] = true;
                randomDrink++;
            }
        }


        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetSelectedDrinkProperties(int drinkSpriteIndex, int drinkFoamIndex, bool hasBubbles) {
        selectedDrinkSpriteIndex = drinkSpriteIndex;
        selectedDrinkFoamIndex = drinkFoamIndex;
        selectedDrinkHasBubbles = hasBubbles;
    }
}
