// The start's builders: Map StageSelect Story.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Map()
	{
	}

	static void StageSelect()
	{
	}

	static void Story()
	{
	}

}
