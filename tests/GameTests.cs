using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	internal static void NewGame()
	{
		Program.Build();
		Scene.Frame(0.1f);
		HUDManager.instance.HideTitle();
		GameManager.instance.SetupGame();
		HUDManager.instance.HideInstructions();
		Scene.Frame(0.1f);
	}

	internal static LevelTemplate Level(int number)
	{
		return GameObject.FindObjectsOfType<LevelTemplate>().FirstOrDefault(l => l.name == "Level-" + number);
	}

	internal static GameObject Blob(float size)
	{
		GameObject blob = GameObject.Instantiate(GameManager.instance.level1BlobPrefabs[0]) as GameObject;
		blob.transform.localScale = size * Vector3.one;
		return blob;
	}

	[Fact]
	public void PlayHidesTheTitleAndShowsTheHearts()
	{
		Program.Build();
		Scene.Frame(0.1f);
		HUDManager hud = HUDManager.instance;
		Assert.True(hud.titleScreen.activeSelf);
		Assert.False(hud.heartMeter.gameObject.activeSelf);

		hud.HideTitle();
		GameManager.instance.SetupGame();
		Assert.False(hud.titleScreen.activeSelf);
		Assert.True(hud.heartMeter.gameObject.activeSelf);
	}

	[Fact]
	public void OnlyTheFirstGameShowsTheInstructionsAndANewGameStartsAfresh()
	{
		Program.Build();
		GameManager.instance.SetupGame();
		Assert.True(HUDManager.instance.instructionsScreen.activeSelf);
		Assert.Equal(0, Time.timeScale);
		HUDManager.instance.HideInstructions();
		Assert.Equal(1, Time.timeScale);

		MiopiaPlayer.instance.transform.localPosition = new Vector3(5, 5, 0);
		MiopiaPlayer.instance.BuySpeed();
		GameManager.instance.SetupGame();
		Scene.Frame(0.1f);
		Assert.False(HUDManager.instance.instructionsScreen.activeSelf);
		Assert.Equal(new[] { "Level-1", "Level-2" }, GameObject.FindObjectsOfType<LevelTemplate>().Select(l => l.name));
		Assert.Equal(Vector3.zero, MiopiaPlayer.instance.transform.position);
		Assert.Equal(1, MiopiaPlayer.instance.currSpeedLevel);
	}

	[Fact]
	public void EachLevelHoldsTheLastInAScale1SlotAndRoomsInTheOthers()
	{
		NewGame();
		LevelTemplate second = Level(2);
		Assert.Equal(6, second.transform.localScale.x);
		Transform hold = second.roomSlots.Single(s => s.Cast<Transform>().Count() == 0);
		Assert.Equal(1, hold.localScale.x);
		Assert.Equal(Level(1).transform.position.x, hold.position.x, 3);
		Assert.Equal(Level(1).transform.position.y, hold.position.y, 3);
		Assert.All(second.roomSlots.Where(s => s != hold), s => Assert.NotNull(s.Cast<Transform>().Single().GetComponent<RoomTemplate>()));
		Assert.Null(second.transform.FindChild("Spawner"));
		Assert.All(second.blobs.Take(4), b => Assert.Contains(b.transform.localScale.x, new[] { 0.5f, 0.7f, 1, 1.5f, 2, 2.7f, 3.5f, 4.5f }));
	}

	[Fact]
	public void SmallSlotsNeverGetRoomsMarkedMustSpawnAtScale1AndMostNutrientSlotsGetNutrients()
	{
		UnityEngine.Random.seed = 1;
		NewGame();

		for (int i = 0; i < 20; i++)
			GameManager.instance.GenerateLevel();

		RoomTemplate[] rooms = GameObject.FindObjectsOfType<RoomTemplate>();
		Assert.DoesNotContain(rooms, r => r.transform.parent.localScale.x < 1 && r.mustSpawnAtScale1);
		int slots = rooms.Sum(r => r.nutrientSlots.Length);
		Assert.InRange(GameObject.FindGameObjectsWithTag("nutrient").Length, 0.5f * slots, 0.7f * slots);
		Assert.InRange(GameObject.FindGameObjectsWithTag("evolver").Length, 0.05f * slots, 0.15f * slots);
	}

	[Fact]
	public void TheFifthLevelRemovesTheFirstAndTheSecondsRooms()
	{
		NewGame();
		GameManager.instance.GenerateLevel();
		GameManager.instance.GenerateLevel();
		GameManager.instance.GenerateLevel();
		Scene.Frame(0.1f);
		Assert.Null(Level(1));
		Assert.Null(Level(2).transform.FindChild("Rooms"));
		Assert.NotNull(Level(3).transform.FindChild("Rooms"));
	}

	[Fact]
	public void BlobsUnderATenthOfThePlayerGoAndSmallerOnesMoveToTheirLayer()
	{
		NewGame();
		MiopiaPlayer.instance.transform.localScale = 2 * Vector3.one;
		GameObject[] blobs = { Blob(0.19f), Blob(1.9f), Blob(2.1f) };

		GameManager.instance.UpdateBlobColliders();
		Scene.Frame(0.1f);
		Assert.True(blobs[0] == null);
		Assert.Equal(LayerMask.NameToLayer("blob-smaller"), blobs[1].layer);
		Assert.Equal(0, blobs[2].layer);
	}

	[Fact]
	public void LevelsGatherTheirSpawnSlotsAndDrawTheirGizmos()
	{
		Program.Build();
		LevelTemplate level = (GameObject.Instantiate(GameManager.instance.levelPrefabs[0]) as GameObject).GetComponent<LevelTemplate>();
		Assert.Equal(4, level.spawnSlots.Count);
		Assert.All(level.spawnSlots, s => Assert.Equal("Spawner", s.parent.name));

		StringWriter output = new StringWriter();
		System.Console.SetOut(output);
		Scene.DrawGizmos();
		string[] lines = output.ToString().Split('\n').Select(l => l.Trim()).ToArray();
		Assert.Equal(4, lines.Count(l => l.StartsWith("gizmo: wire cube")));
		Assert.Contains("gizmo: wire cube at (30.0, -30.0, 0.0) of (10.0, 10.0, 10.0)", lines);
		Assert.Contains("gizmo: icon spawn.png at (0.0, 0.0, 0.0)", lines);
		Assert.Contains("gizmo: wire cube at (0.0, 0.0, 0.0) of (120.0, 120.0, 120.0)", lines);
	}

	[Fact]
	public void TheCameraFollowsThePlayer()
	{
		NewGame();
		MiopiaPlayer.instance.transform.position = new Vector3(3, 4, 0);
		Scene.Frame(0.1f);
		Assert.Equal(new Vector3(3, 4, -10), MiopiaCamera.instance.transform.position);
	}
}
