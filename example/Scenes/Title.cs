// The start's builders: Title.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Title()
	{
	}

}
