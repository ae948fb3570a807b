// The host's part: builds the scene in code with blank placeholders, runs frames, presses the buttons as a
// player would and prints what the HUD shows.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Build();
		Show("Title");
		HUDManager.instance.HideTitle();
		GameManager.instance.SetupGame();
		Show("Play pressed");
		HUDManager.instance.HideInstructions();
		Show("Instructions hidden");
		Scene.DrawGizmos();
	}

	public static void Build()
	{
		Scene.Clear(true);
		Time.timeScale = 1;
		LayerMask.names[8] = "blob-smaller";
		Transform prefabs = Make("Prefabs", null).transform;
		prefabs.gameObject.SetActive(false);
		GameObject blob = Make("Blob", prefabs, 0, 0, 1, "blob");
		blob.AddComponent<Rigidbody2D>();

		GameManager game = Add<GameManager>("Game", null);
		game.nutrientPrefab = Make("Nutrient", prefabs, 0, 0, 1, "nutrient");
		game.evolverPrefab = Make("Evolver", prefabs, 0, 0, 1, "evolver");
		game.levelPrefabs = new[] { Level(prefabs) };
		game.level1BlobPrefabs = new[] { blob };
		game.level1RoomPrefabs = new[] { Room(prefabs, false), Room(prefabs, true) };
		game.level2BlobPrefabs = game.level3BlobPrefabs = game.level4BlobPrefabs = game.level5BlobPrefabs = new GameObject[0];
		game.level2RoomPrefabs = game.level3RoomPrefabs = game.level4RoomPrefabs = game.level5RoomPrefabs = new GameObject[0];

		HUDManager hud = Add<HUDManager>("HUD", null);
		Transform ui = hud.transform;
		hud.sizeLabel = Add<UILabel>("Size", ui);
		hud.nutrientCount = Add<UILabel>("Count", ui, 300, 200);
		hud.nutrientSprite = Add<UISprite>("Nutrient", ui);
		hud.activeUpgradeSprites = Enumerable.Range(0, 5).Select(i => Add<UISprite>("Upgrade", ui)).ToArray();
		hud.upgradeChoices = Enumerable.Range(0, 3).Select(i => Make("Choice", ui)).ToArray();
		hud.upgradeDescriptions = hud.upgradeChoices.Select(o => Add<UILabel>("Text", o.transform)).ToArray();
		hud.upgradeCosts = hud.upgradeChoices.Select(o => Add<UILabel>("Cost", o.transform)).ToArray();
		hud.upgradeButtons = hud.upgradeChoices.Select(o => Make("Buy", o.transform)).ToArray();
		hud.heartMeter = Add<EnergyBar>("Hearts", ui);
		hud.titleScreen = Make("Title", ui);
		hud.gameOverScreen = Make("GameOver", ui);
		hud.evolveScreen = Make("Evolve", ui);
		hud.instructionsScreen = Make("Instructions", ui);

		foreach (GameObject hidden in hud.activeUpgradeSprites.Select(s => s.gameObject).Concat(new[] { hud.gameOverScreen, hud.evolveScreen, hud.instructionsScreen }))
			hidden.SetActive(false);

		Camera camera = Add<Camera>("Camera", null);
		camera.orthographicSize = 10;
		camera.gameObject.AddComponent<MiopiaCamera>();
		Add<Rigidbody2D>("Player", null).gameObject.AddComponent<MiopiaPlayer>();
		BGManager bg = Add<BGManager>("BG", null);
		bg.backgrounds = new[] { Make("Background", bg.transform, 0, 0, 100).transform };
	}

	// 120 wide: room slots 20 wide at scale 1 or less, spawn points and a gate.
	static GameObject Level(Transform prefabs)
	{
		GameObject level = Make("Level", prefabs);
		Transform rooms = Make("Rooms", level.transform).transform;
		level.AddComponent<LevelTemplate>().roomSlots = new[] { Make("Slot", rooms, -30, 30).transform, Make("Slot", rooms, 30, 30).transform, Make("Slot", rooms, 30, -30, 0.5f).transform };
		Transform spawner = Make("Spawner", level.transform).transform;

		for (int i = 0; i < 4; i++)
			Make("Spawn", spawner, 20 * i - 30, -40);

		Make("Gate", level.transform, 60, 0, 1, "gate");
		return level;
	}

	static GameObject Room(Transform prefabs, bool mustSpawnAtScale1)
	{
		RoomTemplate room = Add<RoomTemplate>("Room", prefabs);
		Transform r = room.transform;
		room.mustSpawnAtScale1 = mustSpawnAtScale1;
		room.spawnSlots = new[] { Make("Spawn", r, -5, 5).transform, Make("Spawn", r, 5, -5).transform };
		room.nutrientSlots = new[] { Make("Spot", r, 5, 5).transform, Make("Spot", r, -5, -5).transform, Make("Spot", r).transform };
		return room.gameObject;
	}

	static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float scale = 1, string tag = "Untagged")
	{
		GameObject o = new GameObject(name);
		o.tag = tag;
		o.transform.parent = parent;
		o.transform.localPosition = new Vector3(x, y, 0);
		o.transform.localScale = scale * Vector3.one;
		return o;
	}

	static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
	{
		return Make(name, parent, x, y).AddComponent<T>();
	}

	public static void Show(string step)
	{
		Scene.Frame(0.1f);
		HUDManager hud = HUDManager.instance;
		GameObject[] screens = { hud.titleScreen, hud.instructionsScreen, hud.evolveScreen, hud.gameOverScreen, hud.heartMeter.gameObject };
		Console.WriteLine(step + ": " + string.Join(" ", screens.Where(s => s.activeSelf).Select(s => s.name)) + ", time scale " + Time.timeScale + ", size " + hud.sizeLabel.text
			+ ", nutrients " + hud.nutrientCount.text + ", upgrades " + string.Join(" ", hud.activeUpgradeSprites.Where(s => s.gameObject.activeSelf).Select(s => s.spriteName)));
		Console.WriteLine("  " + string.Join(" ", GameObject.FindObjectsOfType<LevelTemplate>().Select(l => l.name + " x" + l.transform.localScale.x)) + ", rooms " + GameObject.FindObjectsOfType<RoomTemplate>().Length
			+ string.Concat(new[] { "blob", "nutrient", "evolver" }.Select(t => ", " + t + "s " + GameObject.FindGameObjectsWithTag(t).Length))
			+ ", camera at " + MiopiaCamera.instance.transform.position + " size " + MiopiaCamera.instance.GetComponent<Camera>().orthographicSize.ToString("F2"));
	}
}
