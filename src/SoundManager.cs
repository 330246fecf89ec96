/*
 * Holds public music and effect AudioSource fields and lets other code start or stop any source
 * passed in, or the two music tracks directly, through one shared instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
	public AudioSource gameplayMusic;
	public AudioSource mainMenuMusic;
	public AudioSource drinkSelected;
	public AudioSource buttonClick;
	public AudioSource drinking;
	public AudioSource fruitDropSound;
	public AudioSource fillingDrinkSoda;
	public AudioSource sodaSound;
	public AudioSource fillingDrinkRegular;
	public AudioSource fillingDrinkBeer;
	public AudioSource beerSound;
	public AudioSource ahhhSound;
	public AudioSource ahhhSound2;
	public AudioSource burpSound;
	public AudioSource burpSound2;	

	public static SoundManager soundManager;

	void Awake()
	{
		// Each Awake overwrites the static reference, so the last instance to wake is the shared
		// one; DontDestroyOnLoad keeps it across scene loads.
		soundManager = this;
		DontDestroyOnLoad(gameObject);
	}
	public void PlaySound(AudioSource sound)
	{
		sound.Play();
	}
	
	public void StopSound(AudioSource sound)
	{
		sound.Stop();
	}

	public void PlayMainMenuMusic()
	{
		mainMenuMusic.Play();
	}
	
	public void PlayGameplayMusic()
	{
		gameplayMusic.Play();
	}

	public void StopMainMenuMusic()
	{
		mainMenuMusic.Stop();
	}
	
	public void StopGameplayMusic()
	{
		gameplayMusic.Stop();
	}
}
