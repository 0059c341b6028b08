// Test helper: a fresh game in a new temporary data folder, as the start runs it, with the game's
// static state set back to its first values.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
	static readonly FieldInfo[] statics = typeof(helperscript).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly).ToArray();
	static readonly object[] firstValues = statics.Select(f => f.GetValue(null)).ToArray();

	static TestGame()
	{
		WebServers.BoardFile = Path.Combine(Path.GetTempPath(), "bnbtest-board-" + Guid.NewGuid().ToString("N") + ".json");
		WebServers.Start();
	}

	/// <summary>Starts the game on a new data folder (scene 0), the paid build unless free.</summary>
	public static string Fresh(bool free = false)
	{
		string dir = Path.Combine(Path.GetTempPath(), "bnbtest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Restart(dir, free);
		return dir;
	}

	/// <summary>Starts the program again on the same data folder.</summary>
	public static void Restart(string dir, bool free = false)
	{
		for (int i = 0; i < statics.Length; i++) statics[i].SetValue(null, firstValues[i]);
		Player.Start(dir, free);
	}

	public static string Run(params string[] lines)
	{
		return string.Concat(lines.Select(Player.Run));
	}

	public static string Text(string name) { return helperscript.GetText(name); }

	public static bool Shown(string name) { return GameObject.Find(name) != null; }

	/// <summary>A touch and release at a world point.</summary>
	public static void Touch(float x, float y) { Run(string.Format(CultureInfo.InvariantCulture, "touch {0} {1}", x, y), "release"); }
}
