// The scenes Splash, MainMenu and Level, built in code in place of the engine's scene files:
// only the objects, components and inspector values that the scripts use, with blank named
// sprites in place of art.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// One array of 27 sprites, Drink0 through Drink26, is shared by MainMenu and Level, so both
	/// scenes and the drink count agree.
	/// </summary>
	static readonly Sprite[] drinkSprites = Sprites("Drink", 27);

	public static void Register()
	{
		// Each builder runs only when Engine.LoadScene is given its name; scripts are woken after
		// the whole scene exists, so Awake can reach sibling objects.
		Engine.AddScene("Splash", Splash);
		Engine.AddScene("MainMenu", MainMenu);
		Engine.AddScene("Level", Level);
	}

	static void Splash()
	{
		Make("GlobalVariables").AddComponent<GlobalVariables>();
		var sounds = Make("SoundManager").AddComponent<SoundManager>();
		// Reflection gives every public AudioSource field of SoundManager its own child object
		// named after the field, so the "sound" lines print the field name.
		foreach (var field in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
			field.SetValue(sounds, Make(field.Name, sounds.transform).AddComponent<AudioSource>());
		Make("ZenvirixCMS").AddComponent<ZenvirixCMS>();
		// FakeLoading's script is added in the constructor before Popup exists, but it is not
		// woken until the scene is complete.
		var popup = Make("Popup", Make("FakeLoading", null, typeof(FakeLoading)).transform);
		Make("LoadingText", popup.transform);
		Make("LoadingImage", popup.transform);
		// The popup starts inactive, so it and its children are neither woken nor listed until
		// something activates it.
		popup.SetActive(false);
		MainCamera();
		var load = Make("LoadScript").AddComponent<LoadScript>();
		load.progressBarImage = Picture("ProgressBar", load.transform, null);
		// The bar starts empty, and the black cover starts disabled.
		load.progressBarImage.fillAmount = 0;
		load.blackImage = Picture("Black", load.transform, null);
		load.blackImage.enabled = false;
	}

	static void MainMenu()
	{
		MainCamera();
		Make("EventSystem", null, typeof(EventSystem));
		var menu = Make("MainMenuManager").AddComponent<MainMenuManager>();
		menu.loadingHolder = Loading(menu.transform);
		menu.videoRewardPopup = Popup("VideoRewardPopup", menu.transform);
		menu.videoNotAvailablePopup = Popup("VideoNotAvailablePopup", menu.transform);
		var drinks = Make("Drinks").transform;
		for (int i = 0; i < drinkSprites.Length; i++)
		{
			var slot = Make("Drink" + i, drinks).transform;
			var drink = Make("Button", slot).AddComponent<DrinkMenu>();
			drink.drinkIndex = i;
			// The type and the foam index cycle through 0, 1 and 2, so Drink4 gets type 1 and foam
			// 1.
			drink.drinkType = drink.foamIndex = i % 3;
			// Only types 1 and 2 have bubbles, for example Drink4 has them and Drink3 does not.
			drink.hasBubbles = drink.drinkType > 0;
			Make("Lock", drink.transform);
			// The host presses "Drinks/DrinkN/Button"; the Lock sits under the button, and the
			// drink picture is the button's sibling.
			Picture("DrinkImage", slot, drinkSprites[i]);
		}
	}

	static void Level()
	{
		MainCamera();
		Make("EventSystem", null, typeof(EventSystem));
		var level = Make("LevelManager").AddComponent<LevelManager>();
		var root = level.transform;
		level.backgroundImage = Picture("Background", root, null);
		level.backgroundSprites = Sprites("Background", 3);
		level.drinkSprites = drinkSprites;
		var glass = Make("Glass", root).transform;
		// The drink gets a RectTransform so that the look command prints its position and angle.
		var drink = level.drinkController = Make("Drink", glass, typeof(RectTransform)).AddComponent<DrinkControlls>();
		drink.drinkingSpeed = 400;
		drink.fillingSpeed = 300;
		// This is the same Image object that becomes the drink controller's image holder on the
		// next line.
		level.drinkImage = Picture("DrinkImage", drink.transform, null, typeof(RectTransform));
		drink.drinkImageHolder = level.drinkImage.transform;
		level.bubblesHolder = Make("Bubbles", drink.transform);
		level.foams = Enumerable.Range(0, 3).Select(i => Make("Foam" + i, glass, typeof(RectTransform))).ToArray();
		foreach (var trigger in new[] { "DrinkingCollider", "SoundCollider", "BuoyancyEfector", "LeftExit", "RightExit" })
			Make(trigger, glass, typeof(Collider2D)).tag = trigger.EndsWith("Exit") ? trigger : "Untagged";
		level.fruitSpawners = Make("FruitSpawners", root).transform;
		for (int i = 0; i < 3; i++) Make("Spawner" + i, level.fruitSpawners);
		// The prefabs stay under an object that is never active, so only their copies wake.
		var prefabs = Make("Prefabs");
		prefabs.SetActive(false);
		// Each fruit prefab carries an Image with a sprite named after the fruit and a Fruit
		// script, which is never woken because its parent is inactive.
		level.fruits = new[] { "Apple", "Lemon", "Cherry" }.Select(fruit => Picture(fruit, prefabs.transform, new Sprite(fruit), typeof(Fruit)).gameObject).ToArray();
		var ui = Make("UI", root).transform;
		level.UIHolder = ui.gameObject;
		level.fruitsMenuAnimator = Make("FruitsMenu", ui, typeof(Animator)).GetComponent<Animator>();
		level.backgroundssMenuAnimator = Make("BackgroundsMenu", ui, typeof(Animator)).GetComponent<Animator>();
		level.maxFruitReachedAnimator = Make("MaxFruitReached", ui, typeof(Animator)).GetComponent<Animator>();
		// The shake prompt hangs off the level root, not the UI holder, so hiding the UI does not
		// hide it.
		drink.shakeAnimator = Make("ShakePrompt", root, typeof(Animator)).GetComponent<Animator>();
		level.loadingHolder = Loading(root);
	}

	static GameObject Make(string name, Transform parent = null, params Type[] components)
	{
		// The constructor first registers the object as a root, and SetParent then moves it under
		// the parent; a null parent leaves it a root.
		var obj = new GameObject(name, components);
		obj.transform.SetParent(parent);
		return obj;
	}

	static Image Picture(string name, Transform parent, Sprite sprite, params Type[] components)
	{
		var image = Make(name, parent, components).AddComponent<Image>();
		image.sprite = sprite;
		return image;
	}

	/// <summary>
	/// For example, Sprites("Background", 3) gives sprites named Background0, Background1 and
	/// Background2.
	/// </summary>
	static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite(name + i)).ToArray();

	static void MainCamera()
	{
		var camera = Make("Main Camera", null, typeof(Camera));
		// The tag is what Camera.main searches for, so every scene builds its own camera.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
	}

	/// <summary>The loading overlay: child 0 animates and holds the drink's image.</summary>
	static GameObject Loading(Transform parent)
	{
		var holder = Make("LoadingHolder", parent);
		// AnimationHolder is the holder's only child and therefore child 0, with the drink image
		// beneath it.
		Picture("DrinkImage", Make("AnimationHolder", holder.transform, typeof(Animator)).transform, null);
		return holder;
	}

	static GameObject Popup(string name, Transform parent)
	{
		var popup = Make(name, parent);
		// The outer object is made inactive after its animated child is added, so the whole popup
		// starts hidden.
		Make("Popup", popup.transform, typeof(Animator));
		popup.SetActive(false);
		return popup;
	}
}
