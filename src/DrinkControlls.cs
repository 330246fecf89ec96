/*
 * Drives the glass: phone tilt rotates the liquid, holding it against the drinking collider lowers
 * it, and an empty glass slides off screen. A shake then refills it. The canDrink, isFilling and
 * canShake flags act as the phases and gate each other: RefillDrink clears canDrink until the fill
 * coroutine ends, FinishDrink or a spill clears it again, and only then does canShake let a shake
 * call ShakeRefill. The liquid's anchored y runs from -1200 (empty) to 640 (full), and foamHolder
 * is moved in step with it at every change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DrinkControlls : MonoBehaviour {

    /// <summary>
    /// Units of anchored y per second lowered while drinking. It also sets the slide-out step in
    /// FinishDrink.
    /// </summary>
    public float drinkingSpeed;
    public bool canDrink;

    /// <summary>
    /// Set when the glass leaves the trigger with that tag during a drink, and cleared on re-entry
    /// and after each refill.
    /// </summary>
    bool leftExit;
    bool rightExit;

    public Transform drinkImageHolder;
    /// <summary>
    /// Captured in Awake; Update puts the holder back here each frame so the counter-rotation never
    /// shifts it.
    /// </summary>
    public Vector3 drinkImageOriginalPosition;

    public GameObject foamHolder;
    public bool isFilling;
    /// <summary>
    /// Scaled by 5 per fill step in RefillDrinkCoroutine.
    /// </summary>
    public float fillingSpeed;

    public bool canShake;

    public Animator shakeAnimator;

    void Start() {
        // Update reads Input.gyro.gravity to tilt physics gravity, so the gyro must be on before
        // then.
        if(!Input.gyro.enabled) {
            Input.gyro.enabled = true;
        }

        // Starts empty at -1200 with no tilt, the same state FinishDrink and a spill leave behind.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1200);
        foamHolder.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
        transform.rotation = Quaternion.Euler(Vector3.zero);
        foamHolder.transform.rotation = transform.rotation;
    }

    void OnTriggerStay2D(Collider2D coll) {
        if(canDrink) {
            if(coll.name == "DrinkingCollider") {
                // Runs once per physics step while in contact. For example, at drinkingSpeed 100 a
                // full glass (640) takes about (640 + 970) / 100 = 16.1 seconds of contact to pass
                // -970.
                GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, drinkingSpeed * Time.deltaTime);
                foamHolder.GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, drinkingSpeed * Time.deltaTime);

                if(!SoundManager.soundManager.drinking.isPlaying) {
                    SoundManager.soundManager.PlaySound(SoundManager.soundManager.drinking);
                }

                if(GetComponent<RectTransform>().anchoredPosition.y < -970) {
                    if(SoundManager.soundManager.drinking.isPlaying) {
                        SoundManager.soundManager.StopSound(SoundManager.soundManager.drinking);
                    }

                    // FinishDrink clears canDrink before its first yield, so later physics steps
                    // fail the canDrink check and do not start it twice.
                    StartCoroutine("FinishDrink");
                }
            }
        }
    }

    IEnumerator FinishDrink() {
        canDrink = false;

        // eulerAngles.z is in 0..360, so only a tilt strictly between 0 and 90 degrees slides
        // right. Zero and every other angle slide left.
        if(transform.rotation.eulerAngles.z > 0 && transform.rotation.eulerAngles.z < 90) {
            while(GetComponent<RectTransform>().anchoredPosition.x < 1500) {
                // Each step moves ten times the drinking rate and waits 0.02 seconds until the
                // glass is beyond 1500 units, off screen.
                GetComponent<RectTransform>().anchoredPosition += new Vector2(drinkingSpeed * Time.deltaTime * 10, 0);
                foamHolder.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;

                yield return new WaitForSeconds(0.02f);
            }
        } else {
            while(GetComponent<RectTransform>().anchoredPosition.x > -1500) {
                GetComponent<RectTransform>().anchoredPosition -= new Vector2(drinkingSpeed * Time.deltaTime * 10, 0);
                foamHolder.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;

                yield return new WaitForSeconds(0.02f);
            }
        }

        // Only soda (1) and beer (2) start a fizz loop in RefillDrinkCoroutine, so type 0 has
        // nothing to stop.
        if(LevelManager.Instance.selectedDrinkType == 1) {
            SoundManager.soundManager.StopSound(SoundManager.soundManager.sodaSound);
        } else if(LevelManager.Instance.selectedDrinkType == 2) {
            SoundManager.soundManager.StopSound(SoundManager.soundManager.beerSound);
        }

        // The int overload excludes the upper bound, so this is 0 or 1 and picks one of two sound
        // variants. Beer gets burps and other types get the "ahhh" sounds.
        int randomAhhh = Random.Range(0, 2);

        if(randomAhhh == 0) {
            if(LevelManager.Instance.selectedDrinkType == 2) {
                SoundManager.soundManager.PlaySound(SoundManager.soundManager.burpSound);
            } else {
                SoundManager.soundManager.PlaySound(SoundManager.soundManager.ahhhSound);
            }
        } else {
            if(LevelManager.Instance.selectedDrinkType == 2) {
                SoundManager.soundManager.PlaySound(SoundManager.soundManager.burpSound2);
            } else {
                SoundManager.soundManager.PlaySound(SoundManager.soundManager.ahhhSound2);
            }
        }

        // Puts the glass back to empty and upright while it is still off screen.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1200);
        foamHolder.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
        transform.rotation = Quaternion.Euler(Vector3.zero);
        foamHolder.transform.rotation = transform.rotation;

        // Only after the drink is finished or spilled can a shake start a refill.
        shakeAnimator.Play("Show", 0, 0f);
        canShake = true;
    }

    /// <summary>
    /// Leaving both side exits while drinking cancels the drink and resets the glass to empty, to
    /// wait for a shake as after a finished drink. The flags are cleared again on re-entry and
    /// after each refill.
    /// </summary>
    void OnTriggerExit2D(Collider2D coll) {
        if(coll.tag == "LeftExit" && canDrink) {
            leftExit = true;
        }

        if(coll.tag == "RightExit" && canDrink) {
            rightExit = true;
        }

        if(leftExit && rightExit && canDrink) {
            canDrink = false;
            // Stops a slide-out already under way so it cannot play sounds or show the shake
            // prompt a second time.
            StopCoroutine("FinishDrink");
            GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1200);
            foamHolder.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
            transform.eulerAngles = Vector3.zero;
            foamHolder.transform.rotation = transform.rotation;

            if(LevelManager.Instance.selectedDrinkType == 1) {
                SoundManager.soundManager.StopSound(SoundManager.soundManager.sodaSound);
            } else if(LevelManager.Instance.selectedDrinkType == 2) {
                SoundManager.soundManager.StopSound(SoundManager.soundManager.beerSound);
            }

            shakeAnimator.Play("Show", 0, 0f);
            canShake = true;
        }

        if(coll.name == "DrinkingCollider") {
            // Restarting the timer on each exit means the drinking sound stops one second after
            // the latest exit, unless it was already stopped.
            StopCoroutine("StopDrinkingSoundCoroutine");
            StartCoroutine("StopDrinkingSoundCoroutine");
        }
    }

    IEnumerator StopDrinkingSoundCoroutine() {
        yield return new WaitForSeconds(1f);

        if(SoundManager.soundManager.drinking.isPlaying) {
            SoundManager.soundManager.StopSound(SoundManager.soundManager.drinking);
        }
    }

    public void OnTriggerEnter2D(Collider2D coll) {

        if(coll.tag == "LeftExit") {
            leftExit = false;
        }

        if(coll.tag == "RightExit") {
            rightExit = false;
        }
    }

    void Awake() {
        // Awake runs before Start and Update, so the holder position is recorded before the first
        // counter-rotation.
        drinkImageOriginalPosition = drinkImageHolder.position;
    }

    public void RefillDrink() {
        // Setting isFilling keeps Update's tilt running during the fill, while canDrink false
        // keeps OnTriggerStay2D from lowering it.
        isFilling = true;
        canDrink = false;
        StartCoroutine("RefillDrinkCoroutine");
    }

    IEnumerator RefillDrinkCoroutine() {
        // foamHolder must already be assigned here. LevelManager.LoadDrink sets it before calling
        // RefillDrink.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1200);
        foamHolder.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
        transform.rotation = Quaternion.Euler(Vector3.zero);
        foamHolder.transform.rotation = transform.rotation;

        if(LevelManager.Instance.selectedDrinkType == 0) {
            SoundManager.soundManager.PlaySound(SoundManager.soundManager.fillingDrinkRegular);
        } else if(LevelManager.Instance.selectedDrinkType == 1) {
            SoundManager.soundManager.PlaySound(SoundManager.soundManager.fillingDrinkSoda);
        } else if(LevelManager.Instance.selectedDrinkType == 2) {
            SoundManager.soundManager.PlaySound(SoundManager.soundManager.fillingDrinkBeer);
        }

        // Rises from -1200 to 640, which is 1840 units at fillingSpeed × 5 per step. At
        // fillingSpeed 100 and a 0.016 s frame that is 8 units per step, or about 230 steps.
        while(GetComponent<RectTransform>().anchoredPosition.y < 640) {
            GetComponent<RectTransform>().anchoredPosition += new Vector2(0, fillingSpeed * Time.deltaTime * 5);
            foamHolder.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, fillingSpeed * Time.deltaTime * 5);

            yield return new WaitForSeconds(0.02f);
        }

        if(LevelManager.Instance.selectedDrinkType == 0) {
            SoundManager.soundManager.StopSound(SoundManager.soundManager.fillingDrinkRegular);
        } else if(LevelManager.Instance.selectedDrinkType == 1) {
            SoundManager.soundManager.StopSound(SoundManager.soundManager.fillingDrinkSoda);
        } else if(LevelManager.Instance.selectedDrinkType == 2) {
            SoundManager.soundManager.StopSound(SoundManager.soundManager.fillingDrinkBeer);
        }

        // Soda and beer keep a looping fizz sound while the glass has liquid; FinishDrink and a
        // spill stop it.
        if(LevelManager.Instance.selectedDrinkType == 1) {
            SoundManager.soundManager.PlaySound(SoundManager.soundManager.sodaSound);
        } else if(LevelManager.Instance.selectedDrinkType == 2) {
            SoundManager.soundManager.PlaySound(SoundManager.soundManager.beerSound);
        }

        isFilling = false;
        // Clearing both exit flags here means a spill needs two fresh exits within the new drink.
        canDrink = true;
        leftExit = false;
        rightExit = false;
    }

    public void ShakeRefill() {
        // Cleared first so Update's shake check, which keeps passing while the phone is shaken,
        // cannot call this again.
        canShake = false;
        RefillDrink();
        shakeAnimator.Play("Hide", 0, 0f);
    }

    void Update() {
        if(canDrink || isFilling) {

            // Maps sideways acceleration to a roll angle. For example, 0.5 gives 45 degrees and -1
            // gives -90.
            Quaternion target = Quaternion.Euler(new Vector3(0, 0, Input.acceleration.x * 90));
            // Moves 5% of the remaining angle each frame, which smooths out sensor jitter.
            transform.rotation = Quaternion.Lerp(transform.rotation, target, 0.05f);
            foamHolder.transform.rotation = transform.rotation;

            drinkImageHolder.position = drinkImageOriginalPosition;
            // Counter-rotates the drink image by the glass angle so it stays level while the glass
            // tilts.
            drinkImageHolder.localRotation = Quaternion.Euler(0, 0, -transform.localEulerAngles.z);
        }

        if(canShake) {
            // A reading of 1 or more on x counts as a shake.
            if(Input.acceleration.x >= 1f) {
                ShakeRefill();
            }
        }

        // While fruit is in the glass and the tilt is beyond ±0.11, gravity follows the gyro's
        // gravity vector scaled to 9.81, so fruit slides with the tilt. Otherwise gravity points
        // straight down.
        if(LevelManager.Instance.currentFruitsInGlass > 0 && (Input.acceleration.x < -0.11f || Input.acceleration.x > 0.11f)) {
            Physics2D.gravity = new Vector2(9.81f * Input.gyro.gravity.x, 9.81f * Input.gyro.gravity.y);
        }
        else {
            Physics2D.gravity = new Vector2(0, -9.81f);
        }
    }
}
