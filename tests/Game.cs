using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new game started by the player, on a phone, played with the player's host lines.</summary>
public abstract class Game
{
	readonly StringWriter output = new StringWriter();

	protected Game()
	{
		FakeLoading.showFakeLoading = false;
		ZenvirixCMS.startInterstitialReady = false;
		Console.SetOut(output);
		Player.Start();
		Play();
	}

	/// <summary>Plays host lines and returns the lines the game printed since the last call.</summary>
	protected List<string> Play(params string[] lines)
	{
		foreach (var line in lines) Player.Run(line);
		var printed = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToList();
		output.GetStringBuilder().Clear();
		return printed;
	}

	/// <summary>Plays frames until the condition holds, at most ten seconds.</summary>
	protected List<string> Until(Func<bool> condition)
	{
		var lines = new List<string>();
		for (int i = 0; i < 500 && !condition(); i++) lines.AddRange(Play("wait 0.02"));
		Assert.True(condition());
		return lines;
	}

	protected static GameObject Find(string path) => GameObject.Find(path);
	protected static RectTransform Rect(string name) => Find(name).GetComponent<RectTransform>();

	protected static int Unlocked(bool unlocked) => Array.FindIndex(GlobalVariables.Instance.drinkLocks, open => open == unlocked);

	/// <summary>From Splash to the menu, then into Level with the drink, unlocking it first with a reward.</summary>
	protected List<string> ToLevel(int drink)
	{
		Play("wait 4.1");
		if (!GlobalVariables.Instance.drinkLocks[drink])
			Play($"press Drinks/Drink{drink}/Button SelectDrink", "send ZenvirixCMS VideoRewardStatus Reward#5");
		return Play($"press Drinks/Drink{drink}/Button SelectDrink", "wait 1.1");
	}
}
