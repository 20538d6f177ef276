// Tests of the game's jobs: the scripts run frame by frame in the engine's stand-in.
using UnityEngine;
using Xunit;

public class GameTests {
	[Fact]
	public void SpaceOnTheMenuLoadsTheGame() {
		Engine.Register("menu", () => new GameObject("menu").AddComponent<menuscript>());
		Engine.Register("ingame", () => { });
		Engine.Load("menu");
		Engine.Step();
		Assert.Equal("menu", Application.loadedLevelName);
		Engine.Press(KeyCode.Space);
		Engine.Step();
		Assert.Equal("ingame", Application.loadedLevelName);
	}
}
