// The start's builders: Leaderboard.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Leaderboard()
	{
		GameObject cam = GameCamera();
		rankingscript ranking = With<rankingscript>(cam);
		Sound("click");

		// The top list's seven rows, then the rows around the player (the server sends up to three):
		// rank, name, stage and the rating bar (its width is the rating).
		GameObject canvas = Obj("Canvas");
		for (int i = 1; i <= 10; i++)
		{
			GameObject cell = Obj("tCell" + i, canvas.transform, 0, 3 - i);
			With<Image>(cell);
			Label(cell.transform, "rank" + i).tag = "rrank";
			Label(cell.transform, "name" + i).tag = "rname";
			Label(cell.transform, "stage" + i).tag = "rimg";
			With<Image>(Obj("rate" + i, cell.transform, 0, 0, "rrate"));
		}
		Button(canvas.transform, "menuBtn", "Menu");

		GameObject nameCanvas = Obj("NameCanvas");
		Field(nameCanvas.transform, "InputField");
		Label(nameCanvas.transform, "extMsg");
		Button(nameCanvas.transform, "enterBtn", "Submit");
		Button(nameCanvas.transform, "fbBtn", "Facebook");
		ranking.NameCanvas = nameCanvas;

		GameObject loader = Obj("loaderCanvas");
		Label(loader.transform, "backLoad", "Loading...");
		ranking.loader = loader;
	}

}
