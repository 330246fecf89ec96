/*
 * Tracks one spawned fruit. For the first 2.7 seconds after Awake it cannot be removed, so leaving
 * the drinking collider on the way in does not count. After that, leaving it destroys the fruit
 * and lowers LevelManager's fruit count. Entering the buoyancy or sound trigger plays a drop
 * sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fruit : MonoBehaviour {

    bool canDestroy;

    void OnTriggerExit2D(Collider2D coll) {
        if(canDestroy) {
            if(coll.name == "DrinkingCollider") {
                // Keeps the count in step, since SpawnFruit caps at 20 and DrinkControlls tilts
                // gravity only while the count is above zero.
                LevelManager.Instance.currentFruitsInGlass--;
                Destroy(gameObject);
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D coll) {
        if(coll.name == "BuoyancyEfector" || coll.name == "SoundCollider") {
            SoundManager.soundManager.PlaySound(SoundManager.soundManager.fruitDropSound);
        }
    }

    IEnumerator CanDestroyRegulator() {
        canDestroy = false;
        yield return new WaitForSeconds(2.7f);
        canDestroy = true;
    }

    void Awake() {
        StartCoroutine("CanDestroyRegulator");
    }
}
