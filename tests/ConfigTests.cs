using System.IO;
using UnityEngine;
using Xunit;

public class ConfigTests
{
	[Fact]
	public void SaveConfigWritesTheFileThatGetConfigReadsBack()
	{
		string dir = TestGame.Fresh();
		LastConfig cfg = new LastConfig { score = 1234, ballCount = 7, features = new[] { "laser", "shots2:2" } };
		helperscript.SaveConfig(cfg);
		Assert.True(File.Exists(Path.Combine(dir, "bnbconfig.txt")));
		typeof(helperscript).GetField("cConfig", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		LastConfig back = helperscript.GetConfig();
		Assert.Equal(1234, back.score);
		Assert.Equal(7, back.ballCount);
		Assert.Equal(new[] { "laser", "shots2:2" }, back.features);
	}
}
