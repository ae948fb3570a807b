// The host: builds the scene, plays it as a player would and prints what the HUD shows.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Plays one run as a player would, from the title through upgrades, absorbing, three gates and
	/// losing all hearts to a retry, printing a HUD line after each step.
	/// </summary>
	public static void Main()
	{
		Build();
		Show("Title");
		HUDManager hud = HUDManager.instance;
		hud.HideTitle();
		GameManager.instance.SetupGame();
		Show("Play");
		hud.HideInstructions();
		Show("Instructions hidden");
		Array.ForEach(GameObject.FindObjectsOfType<LevelTemplate>(), l => l.gameObject.SendMessage("OnDrawGizmos"));
		// Input.GetAxis reads this dictionary, so the player moves right through the next 5
		// frames.
		Input.axes["Horizontal"] = 1;
		Show("Moving right", 5);
		Input.axes["Horizontal"] = 0;
		// Only active objects are found, so nothing under Prefabs is touched; the 11 frames
		// outlast the delay the tests see before the nutrient count changes.
		Array.ForEach(GameObject.FindGameObjectsWithTag("nutrient"), Touch);
		Show("Nutrients touched", 11);

		foreach (GameObject evolver in GameObject.FindGameObjectsWithTag("evolver"))
		{
			Touch(evolver);
			Show("Evolver touched");
			GameObject button = hud.upgradeButtons.FirstOrDefault(b => b.activeInHierarchy);
			// Buttons are named Buy plus the choice, so this sends e.g. BuySpeedPressed; with no
			// button visible it sends HideEvolve instead.
			hud.gameObject.SendMessage(button == null ? "HideEvolve" : button.name + "Pressed");
		}

		// Layer 8 is named blob-smaller in Build, and that is the layer the player absorbs.
		Array.ForEach(GameObject.FindGameObjectsWithTag("blob").Where(b => b.layer == 8).Take(4).ToArray(), Touch);
		Show("Smaller blobs absorbed", 11);

		for (int i = 0; i < 3; i++)
		{
			Touch(GameObject.FindGameObjectsWithTag("gate")[0]);
			Show("Gate passed");
		}

		// Each touch of a blob off layer 8 costs a heart, and ShowGameOver runs when hearts reach
		// zero.
		while (!hud.gameOverScreen.activeSelf)
		{
			Touch(GameObject.FindGameObjectsWithTag("blob").First(b => b.layer == 0));
			Show("Bigger blob touched");
		}

		hud.HideGameOver();
		GameManager.instance.SetupGame();
		Show("Retry");
	}

	/// <summary>
	/// Stands in for physics: blobs arrive as a collision, and anything else arrives as a trigger
	/// with the Collider2D that Make gives every tagged object.
	/// </summary>
	public static void Touch(GameObject thing)
	{
		GameObject player = MiopiaPlayer.instance.gameObject;

		if (thing.tag == "blob")
			player.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = thing });
		else
			player.SendMessage("OnTriggerEnter2D", thing.GetComponent<Collider2D>());
	}

	/// <summary>
	/// Resets the stub's static state (objects, time scale, random seed, input) so runs repeat,
	/// builds everything, and runs one frame so each active behaviour gets Start.
	/// </summary>
	public static void Build()
	{
		Scene.Clear(true);
		Time.timeScale = 1;
		UnityEngine.Random.seed = 1;
		Input.axes.Clear();
		LayerMask.names[8] = "blob-smaller";
		GameObject prefabs = Make("Prefabs", null);
		// Children of this inactive object escape the Find calls and get no Awake on AddComponent;
		// their Instantiate copies do get Awake.
		prefabs.SetActive(false);
		GameObject blob = Make("Blob", prefabs, "blob");
		blob.AddComponent<Rigidbody2D>();

		// 120 wide; a room slot is 20 wide at scale 1.
		GameObject level = Make("Level", prefabs);
		Transform[] slots = Points(Make("Rooms", level), -30, 30, 30, 30, 30, -30);
		// A half-scale slot, which the tests check no mustSpawnAtScale1 room fills.
		slots[2].localScale = 0.5f * Vector3.one;
		level.AddComponent<LevelTemplate>().roomSlots = slots;
		Points(Make("Spawner", level), -30, -40, 0, -40, 30, -40);
		Make("Gate", level, "gate");

		GameManager game = Make("Game", null).AddComponent<GameManager>();
		game.nutrientPrefab = Make("Nutrient", prefabs, "nutrient");
		game.evolverPrefab = Make("Evolver", prefabs, "evolver");
		game.levelPrefabs = new[] { level };
		game.level1BlobPrefabs = new[] { blob };
		game.level1RoomPrefabs = new[] { Room(prefabs, false), Room(prefabs, true) };
		game.level2BlobPrefabs = game.level3BlobPrefabs = game.level4BlobPrefabs = game.level5BlobPrefabs = game.level2RoomPrefabs
			= game.level3RoomPrefabs = game.level4RoomPrefabs = game.level5RoomPrefabs = new GameObject[0];

		GameObject ui = Make("HUD", null);
		HUDManager hud = ui.AddComponent<HUDManager>();
		hud.sizeLabel = Make("Size", ui).AddComponent<UILabel>();
		hud.nutrientCount = Make("Count", ui).AddComponent<UILabel>();
		hud.nutrientSprite = Make("Nutrient", ui).AddComponent<UISprite>();
		hud.activeUpgradeSprites = Enumerable.Range(0, 5).Select(i => Make("Upgrade", ui).AddComponent<UISprite>()).ToArray();
		hud.heartMeter = Make("Hearts", ui).AddComponent<EnergyBar>();
		hud.titleScreen = Make("Title", ui);
		hud.gameOverScreen = Make("GameOver", ui);
		hud.evolveScreen = Make("Evolve", ui);
		hud.instructionsScreen = Make("Instructions", ui);
		hud.upgradeChoices = new[] { "Speed", "Absorb", "Boost" }.Select(n => Make(n, hud.evolveScreen)).ToArray();
		hud.upgradeDescriptions = hud.upgradeChoices.Select(o => Make("Text", o).AddComponent<UILabel>()).ToArray();
		hud.upgradeCosts = hud.upgradeChoices.Select(o => Make("Cost", o).AddComponent<UILabel>()).ToArray();
		hud.upgradeButtons = hud.upgradeChoices.Select(o => Make("Buy" + o.name, o)).ToArray();

		foreach (GameObject hidden in new[] { hud.gameOverScreen, hud.evolveScreen, hud.instructionsScreen })
			hidden.SetActive(false);

		Camera camera = Make("Camera", null).AddComponent<Camera>();
		// Matches the 10 × desiredScale the player asks for at scale 1.
		camera.orthographicSize = 10;
		camera.gameObject.AddComponent<MiopiaCamera>();
		// Rigidbody2D goes first, because the stub's RequireComponent adds nothing and the player
		// uses rigidbody2D.
		Make("Player", null).AddComponent<Rigidbody2D>().gameObject.AddComponent<MiopiaPlayer>();
		GameObject bg = Make("BG", null);
		bg.AddComponent<BGManager>().backgrounds = Points(bg, 0, 0);
		Scene.Frame(0.1f);
	}

	static GameObject Room(GameObject prefabs, bool mustSpawnAtScale1)
	{
		RoomTemplate room = Make("Room", prefabs).AddComponent<RoomTemplate>();
		room.mustSpawnAtScale1 = mustSpawnAtScale1;
		room.spawnSlots = Points(room.gameObject, -5, 5, 5, -5);
		room.nutrientSlots = Points(room.gameObject, 5, 5, -5, -5, 0, 0);
		return room.gameObject;
	}

	/// <summary>
	/// Setting parent keeps world values, so under a moved or scaled parent the local values come
	/// out inverted from the parent's.
	/// </summary>
	static GameObject Make(string name, GameObject parent, string tag = "Untagged")
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent == null ? null : parent.transform;
		o.tag = tag;

		if (tag != "Untagged")
			o.AddComponent<Collider2D>();

		return o;
	}

	/// <summary>
	/// Makes one child per x, y pair at that local position; an odd last value is ignored.
	/// </summary>
	static Transform[] Points(GameObject parent, params float[] xy)
	{
		Transform[] points = new Transform[xy.Length / 2];

		for (int i = 0; i < points.Length; i++)
		{
			points[i] = Make("Point", parent).transform;
			points[i].localPosition = new Vector3(xy[2 * i], xy[2 * i + 1], 0);
		}

		return points;
	}

	/// <summary>
	/// Runs frames of 0.1 s, then prints the visible screens and buttons, active labels and
	/// sprites, hearts, time scale, level scales, counts of active tagged objects and rooms, and
	/// the camera.
	/// </summary>
	static void Show(string step, int frames = 1)
	{
		for (int i = 0; i < frames; i++)
			Scene.Frame(0.1f);

		HUDManager hud = HUDManager.instance;
		GameObject[] shown = { hud.titleScreen, hud.instructionsScreen, hud.evolveScreen, hud.gameOverScreen, hud.heartMeter.gameObject };
		Console.WriteLine(step + ":" + string.Concat(shown.Concat(hud.upgradeButtons).Where(o => o.activeInHierarchy).Select(o => " " + o.name))
			+ string.Concat(GameObject.FindObjectsOfType<UILabel>().Select(l => " " + l.text)) + string.Concat(GameObject.FindObjectsOfType<UISprite>().Select(s => " " + s.spriteName))
			+ ", hearts " + hud.heartMeter.valueCurrent + ", time " + Time.timeScale + "\n  levels" + string.Concat(GameObject.FindObjectsOfType<LevelTemplate>().Select(l => " " + l.name + " x" + l.transform.localScale.x))
			+ string.Concat(new[] { "blob", "nutrient", "evolver" }.Select(t => ", " + t + "s " + GameObject.FindGameObjectsWithTag(t).Length)) + ", rooms " + GameObject.FindObjectsOfType<RoomTemplate>().Length
			+ ", camera " + MiopiaCamera.instance.transform.position + " " + MiopiaCamera.instance.GetComponent<Camera>().orthographicSize);
	}
}
