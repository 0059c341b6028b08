// The start's builders: Lost Unlock Market Awards.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Lost()
	{
	}

	static void Unlock()
	{
	}

	static void Market()
	{
	}

	static void Awards()
	{
	}

}
