// The start's builders: Stage.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Stage()
	{
	}

}
