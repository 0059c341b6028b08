// The start's builders: Leaderboard.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Leaderboard()
	{
	}

}
