// Tests of the game: the example's scenes, with the scripts, run frame by frame in the engine's stand-in.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests {
	/// <summary>
	/// The static constructor registers the scenes once, before any test loads one.
	/// </summary>
	static GameTests() => Scenes.Register();
	static void Run(int frames) { for (; frames > 0; frames--) Engine.Step(); }
	/// <summary>
	/// This runs at most 3000 frames, which is 60 s of game time. It does not fail on timeout, so
	/// the assertion after it catches a condition that was never met.
	/// </summary>
	static void Until(Func<bool> done) { for (int i = 0; i < 3000 && !done(); i++) Engine.Step(); }
	/// <summary>
	/// A key lasts for one step only, so it is stepped right away while it still counts.
	/// </summary>
	static void Press(KeyCode key) { Engine.Press(key); Engine.Step(); }
	/// <summary>
	/// Single throws unless exactly one active object of the type exists.
	/// </summary>
	static T One<T>() where T : Object => Object.FindObjectsOfType<T>().Single();
	/// <summary>
	/// Horizontal distance: the height difference is dropped before the length is taken.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) { var d = a - b; d.y = 0; return d.magnitude; }

	// the game, its first enemy parked far off, the hammer at (5,1,5) and the hero at (0,0.5,0)
	static mainguy Ingame() {
		// Axes are static and survive loads, so a value left over from an earlier test would move
		// the hero.
		Engine.SetAxis("Horizontal", 0);
		Engine.Load("ingame");
		// Two frames let Start run, so that One<badguy> finds exactly one enemy.
		Run(2);
		var e = One<badguy>();
		e.transform.position = new Vector3(-15, 0.5f, -15);
		One<Hammerlevel>().transform.position = new Vector3(5, 1, 5);
		// One more frame makes the moved objects' contacts match their new places.
		Run(1);
		return One<mainguy>();
	}

	// the hero on the hammer's handle, Space: he holds it
	static Hammerlevel Hold(mainguy hero) {
		// The handle's center is (5,1,3.5) and it spans z 3.0 to 4.0. The hero's box spans z 2.2
		// to 3.2, so the two overlap. The head spans z 4 to 6 and is not touched.
		hero.transform.position = new Vector3(5, 0.5f, 2.7f);
		Run(1);
		Press(KeyCode.Space);
		return One<Hammerlevel>();
	}

	[Fact]
	public void SpaceOnTheMenuLoadsTheGame() {
		Engine.Load("menu");
		Run(1);
		Press(KeyCode.Space);
		Assert.Equal("ingame", Application.loadedLevelName);
	}

	[Fact]
	public void TheGameStartsWithOneHammerInTheArena() {
		Engine.Load("ingame");
		Run(2);
		var p = One<Hammerlevel>().transform.position;
		Assert.Equal(1, p.y);
		Assert.True(Math.Abs(p.x) < 20 && Math.Abs(p.z) < 20);
	}

	[Fact]
	public void EnemiesComeInWavesAimedAtTheHeroAndGrowWithTheScore() {
		var hero = Ingame();
		// Score 5 is the setting that the enemy numbers in the last assertion are checked against.
		hero.score = 5;
		float t = Time.time;
		Until(() => Object.FindObjectsOfType<badguy>().Length == 2);
		// The second enemy is due about 5 s later, matching spawntime 5 set in the scene.
		Assert.InRange(Time.time - t, 4.9f, 5.1f);
		var e = Object.FindObjectsOfType<badguy>().Last();
		Assert.Same(hero.gameObject, e.target);
		Assert.Equal((20f, 4f, 20f, 1.2f), (e.agro, e.reach, e.speed, e.transform.parent.localScale.x));
	}

	[Fact]
	public void TheAxesMoveTheHeroAndZJumps() {
		var hero = Ingame();
		Engine.SetAxis("Horizontal", 1);
		Run(50);
		Engine.SetAxis("Horizontal", 0);
		Assert.True(Flat(hero.transform.position, Vector3.zero) > 2);
		Press(KeyCode.Z);
		Run(10);
		Assert.True(hero.transform.position.y > 1);
	}

	[Fact]
	public void TheHeroTakesTheHammerSmashesAnEnemyAndLetsGo() {
		var hero = Ingame();
		var hl = Hold(hero);
		Vector3 h = hl.transform.position, p = hero.transform.position;
		// The hero should hold the hammer 2 units away horizontally, checked to 3 decimals.
		Assert.Equal(2, Flat(h, p), 3);
		var e = One<badguy>();
		e.agro = e.reach = 0;
		// p*2 - h puts the enemy on the far side of the hero from the hammer, at the same
		// distance. For example, with p (5,0.5,3) and h (5,1,5) the enemy goes to (5,0,1).
		e.transform.position = p * 2 - h;
		Press(KeyCode.Space);
		Run(40);
		Assert.Empty(Object.FindObjectsOfType<badguy>());
		// The enemy has to leave exactly one pickup, and its lifetime must be 10.
		Assert.Equal(10, One<pickup>().lifetime);
		Assert.Equal(1, hl.xp);
		// After X, the hammer has to stay where it was while the hero walks more than 3 units
		// away.
		Press(KeyCode.X);
		h = hl.transform.position;
		Engine.SetAxis("Horizontal", 1);
		Run(60);
		Assert.Equal(h, hl.transform.position);
		Assert.True(Flat(h, hero.transform.position) > 3);
	}

	[Fact]
	public void LAndASwingLevelTheHammerUp() {
		var hl = Hold(Ingame());
		Press(KeyCode.L);
		Assert.Equal(1, hl.xp);
		Press(KeyCode.Space);
		// The test waits until Time.timeScale is back to 1, and only then checks the level.
		Until(() => Time.timeScale == 1);
		Assert.Equal(2, hl.level);
		Assert.Equal(2.2f, hl.transform.FindChild("Head").localScale.x, 3);
		// At level 2 the head's width has to be 2.2, up from 2, and hammerlen 2.1.
		Assert.Equal(2.1f, hl.hammerlen, 3);
	}

	[Fact]
	public void PickUpsHealPayAndDropHammersAndExpire() {
		var hero = Ingame();
		var gc = One<gamecontroller>();
		// Each drop copies a pickup template onto the hero. Two frames are then run so its trigger
		// contact is found and handled.
		Action<int> drop = i => { Object.Instantiate(gc.powerups[i], hero.transform.position, Quaternion.identity); Run(2); };
		hero.hitpoints = 2;
		drop(0);
		// Two health pickups from 2 hitpoints must leave 3, not 4, because 3 is the maximum.
		drop(0);
		Assert.Equal(3, hero.hitpoints);
		drop(1);
		Assert.Equal(1, hero.score);
		Assert.Equal("£1", One<Text>().text);
		drop(2);
		Assert.Equal(2, Object.FindObjectsOfType<Hammerlevel>().Length);
		// P has to add 2 to the score, taking it from 1 to 3.
		Press(KeyCode.P);
		Assert.Equal(3, hero.score);
		gc.SpawnPowerup(new Vector3(-10, 1, 10));
		// 490 frames is 9.8 s, just short of the 10 s lifetime. The 20 frames after that bring it
		// to 10.2 s, past the lifetime.
		Run(490);
		Assert.Single(Object.FindObjectsOfType<pickup>());
		Run(20);
		Assert.Empty(Object.FindObjectsOfType<pickup>());
	}

	[Fact]
	public void AnEnemyClosesInAndHitsTheHeroTillTheGameGoesBackToTheMenu() {
		var hero = Ingame();
		// The enemy is placed 6 units from the hero, who is at the origin.
		One<badguy>().transform.position = new Vector3(-6, 0.5f, 0);
		Until(() => hero.hitpoints < 3);
		Assert.Equal((2, "health2"), (hero.hitpoints, One<Image>().sprite.name));
		hero.hitpoints = 1;
		Until(() => hero.hitpoints < 1);
		Assert.Equal("health0", One<Image>().sprite.name);
		float t = Time.time;
		Until(() => Application.loadedLevelName == "menu");
		// The menu has to come back about 3 s after the hero dies.
		Assert.InRange(Time.time - t, 2.9f, 3.1f);
	}

	[Fact]
	public void FallingOffTheArenaGoesBackToTheMenu() {
		var hero = Ingame();
		// The floor is 40 wide and centered on 0, so x 25 is past its edge at 20. With nothing to
		// land on, the hero falls.
		hero.transform.position = new Vector3(25, 0.5f, 0);
		Until(() => hero.transform.position.y < -10);
		float t = Time.time;
		Until(() => Application.loadedLevelName == "menu");
		// The menu has to come back about 7 s after the hero drops below y -10.
		Assert.InRange(Time.time - t, 6.9f, 7.1f);
	}
}
