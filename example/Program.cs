// The host's part: builds the scenes "menu" and "ingame" from the scripts and plays them on typed commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Scenes have to be registered before the first load, because loading looks the name up in the
// engine's scene table.
Scenes.Register();
Engine.Load("menu");
Console.WriteLine(Scenes.Status());
// The loop reads commands until input ends. A command is either "run N", "h" or "v" with a value,
// or a key name matched without regard to case. Any other word changes nothing, but the status is
// still printed.
for (string line; (line = Console.ReadLine()) != null;) {
	var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0) continue;
	// "run 50" steps 50 frames, which is one second of game time at 0.02 s a frame. An axis value
	// stays set until it is changed. A key is pressed and then one frame is stepped, because every
	// step clears the pressed keys.
	if (w[0] == "run") for (int i = int.Parse(w[1]); i > 0; i--) Engine.Step();
	else if (w[0] == "h" || w[0] == "v") Engine.SetAxis(w[0] == "h" ? "Horizontal" : "Vertical", float.Parse(w[1]));
	else if (Enum.TryParse<KeyCode>(w[0], true, out var key)) { Engine.Press(key); Engine.Step(); }
	Console.WriteLine(Scenes.Status());
}

public static class Scenes {
	/// <summary>
	/// Unit scale, shared by the boxes in the game scene that have a plain size.
	/// </summary>
	static Vector3 one = new Vector3(1, 1, 1);

	public static void Register() {
		// The menu is a single object that carries menuscript.
		Engine.Register("menu", () => new GameObject("menu").AddComponent<menuscript>());
		Engine.Register("ingame", Ingame);
	}

	/// <summary>
	/// Builds the game scene. It makes the floor, camera and hero, a controller, an inactive holder
	/// of templates (hammer, enemy and pickups) that the controller keeps, and the health and money
	/// displays.
	/// </summary>
	static void Ingame() {
		Box("floor", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40)).AddComponent<Collider>();
		var cam = Box("camera", new Vector3(0, 6, -10), one).AddComponent<Camera>();
		var hero = Box("hero", new Vector3(0, 0.5f, 0), one);
		hero.AddComponent<Rigidbody>();
		hero.AddComponent<Collider>();
		// Sounds runs first, so the hero's clip fields are filled before the numbers below are
		// set.
		var mg = Sounds(hero.AddComponent<mainguy>());
		mg.speed = 20;
		mg.jumpforce = 220;
		mg.fakedrag = 0.9f;
		// The hero starts at full health, 3 of 3.
		mg.hitpoints = mg.maxhits = 3;
		mg.nearpoint = 5;
		mg.farpoint = 15;
		mg.frameOfReference = cam;
		// The hero's puppet has no parent, so its position is world space.
		mg.puppet = Box("puppet", Vector3.zero, new Vector3(0.8f, 1, 0.8f));
		var gc = mg.controller = Sounds(new GameObject("controller").AddComponent<gamecontroller>());
		gc.hero = hero;
		gc.spawntime = 5;

		// The holder is switched off. Objects under an inactive parent are skipped when objects
		// are found, sent messages or checked for contacts, so the templates neither run nor
		// collide. Their copies are made without a parent, which makes them active.
		var prefabs = new GameObject("prefabs");
		prefabs.SetActive(false);
		var hammer = Box("hammer", Vector3.zero, one, prefabs);
		hammer.AddComponent<Hammerlevel>();
		// The head is 2 by 1 by 2 and solid. The handle sits at local z -1.5 and is a trigger, so
		// touching it sends a trigger message without any push.
		Box("Head", Vector3.zero, new Vector3(2, 1, 2), hammer, "Hammerhead").AddComponent<Collider>();
		Box("Handle", new Vector3(0, 0, 0.5f - 2), new Vector3(0.3f, 1, 1), hammer, "Hammerhandle").AddComponent<Collider>().isTrigger = true;
		gc.prefabhammer = hammer;
		// The enemy template is a holder with a body ("root") and a puppet under it. The tests
		// read the size of a spawned enemy from this holder's scale.
		gc.enemy = Box("enemy", Vector3.zero, one, prefabs);
		var root = Box("root", Vector3.zero, one, gc.enemy);
		root.AddComponent<Rigidbody>();
		root.AddComponent<Collider>();
		Sounds(root.AddComponent<badguy>()).puppet = Box("puppet", Vector3.zero, new Vector3(0.8f, 1, 0.8f), gc.enemy);
		// Each pickup template's tag is its name, and Status prints that tag. Their order matters:
		// the tests pick them by index, 0 for Health, 1 for Money and 2 for Hammertoken.
		gc.powerups = new[] { "Health", "Money", "Hammertoken" }.Select(t => {
			var p = Box(t, Vector3.zero, one, prefabs, t);
			p.AddComponent<Collider>().isTrigger = true;
			p.AddComponent<pickup>();
			return p;
		}).ToArray();

		var health = new GameObject("health");
		health.AddComponent<Image>();
		var ht = health.AddComponent<healthtrack>();
		ht.player = hero;
		// There is one sprite per hitpoint count from 0 to maxhits. With maxhits 3 that makes four
		// sprites, health0 to health3.
		ht.images = Enumerable.Range(0, mg.maxhits + 1).Select(i => new Sprite { name = "health" + i }).ToArray();
		var money = new GameObject("money");
		money.AddComponent<Text>();
		money.AddComponent<moneytracker>().player = hero;
	}

	/// <summary>
	/// The position and scale are set after parenting, so they are relative to the parent. With no
	/// parent they are world values.
	/// </summary>
	static GameObject Box(string name, Vector3 pos, Vector3 scale, GameObject parent = null, string tag = "Untagged") {
		var g = new GameObject(name) { tag = tag };
		g.transform.parent = parent?.transform;
		g.transform.localPosition = pos;
		g.transform.localScale = scale;
		return g;
	}

	// blank art: every AudioClip field gets a clip named after it
	static T Sounds<T>(T b) where T : MonoBehaviour {
		// Only public fields of the static type T are filled, including inherited ones.
		foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
			f.SetValue(b, new AudioClip { name = f.Name });
		return b;
	}

	/// <summary>
	/// Builds one line: the level name, then one part for each active object of each kind.
	/// Templates are not listed, because their holder is inactive. An image with no sprite adds an
	/// empty part.
	/// </summary>
	public static string Status() {
		var s = Application.loadedLevelName;
		foreach (var h in Object.FindObjectsOfType<mainguy>()) s += $" | hero {h.transform.position} hp {h.hitpoints}";
		foreach (var i in Object.FindObjectsOfType<Image>()) s += " | " + i.sprite?.name;
		foreach (var t in Object.FindObjectsOfType<Text>()) s += $" | money '{t.text}'";
		foreach (var h in Object.FindObjectsOfType<Hammerlevel>()) s += $" | hammer {h.transform.position} level {h.level} xp {h.xp}";
		foreach (var b in Object.FindObjectsOfType<badguy>()) s += " | enemy " + b.transform.position;
		foreach (var p in Object.FindObjectsOfType<pickup>()) s += $" | {p.gameObject.tag} {p.transform.position}";
		return s;
	}
}
