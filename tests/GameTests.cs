/*
 * Tests the game in the example scene. The constructor runs Program.Build and xUnit makes one
 * instance per test, so each test starts from a fresh scene and random seed. Tests drive play
 * through Program.Touch and Scene.Frame. Make clones a prefab, by default a level-1 blob, at a
 * given size and then calls UpdateBlobColliders, as the player does after absorbing.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	HUDManager hud { get { return HUDManager.instance; } }
	MiopiaPlayer player { get { return MiopiaPlayer.instance; } }
	GameManager game { get { return GameManager.instance; } }
	Transform[] levels { get { return GameObject.FindObjectsOfType<LevelTemplate>().Select(l => l.transform).ToArray(); } }

	public GameTests()
	{
		Program.Build();
	}

	void Play()
	{
		hud.HideTitle();
		game.SetupGame();
		hud.HideInstructions();
	}

	GameObject Make(float size, GameObject prefab = null)
	{
		GameObject thing = GameObject.Instantiate(prefab ?? game.level1BlobPrefabs[0]) as GameObject;
		thing.transform.localScale = size * Vector3.one;
		game.UpdateBlobColliders();
		return thing;
	}

	[Fact]
	public void ScreensFromTitleToGameOverAndRetry()
	{
		Assert.True(hud.titleScreen.activeSelf && !hud.heartMeter.gameObject.activeSelf);
		hud.HideTitle();
		game.SetupGame();
		// The time scale is 0 until the instructions are hidden.
		Assert.True(!hud.titleScreen.activeSelf && hud.heartMeter.gameObject.activeSelf && Time.timeScale == 0);
		hud.HideInstructions();
		GameObject big = Make(1.5f);
		Program.Touch(big);
		Program.Touch(big);
		Assert.False(hud.gameOverScreen.activeSelf);
		Program.Touch(big);
		Assert.True(hud.gameOverScreen.activeSelf && !hud.heartMeter.gameObject.activeSelf);
		hud.HideGameOver();
		game.SetupGame();
		Scene.Frame(0.1f);
		Assert.True(!hud.gameOverScreen.activeSelf && hud.heartMeter.valueCurrent == 3 && Time.timeScale == 1 && levels.Length == 2);
	}

	[Fact]
	public void LevelsAndTheirGizmos()
	{
		Play();
		LevelTemplate second = levels[1].GetComponent<LevelTemplate>();
		Transform hold = second.roomSlots.Single(s => s.Cast<Transform>().Count() == 0);
		Assert.True(hold.localScale.x == 1 && hold.position.x == levels[0].position.x && second.transform.localScale.x == 6 && second.spawnSlots.Count == 3);
		StringWriter output = new StringWriter();
		System.Console.SetOut(output);
		second.gameObject.SendMessage("OnDrawGizmos");
		// Expects three room-slot cubes, the spawn icon, then a cube whose size begins at 720.0:
		// 120 wide times the level's scale of 6.
		Assert.Matches("^(gizmo: wire cube .*\n){3}gizmo: icon spawn.png at .*\ngizmo: wire cube .* of .720.0", output.ToString());

		for (int i = 0; i < 23; i++)
			game.GenerateLevel();

		// No mustSpawnAtScale1 room ends up under a slot scaled below 1, such as Build's
		// half-scale slot.
		Assert.DoesNotContain(GameObject.FindObjectsOfType<RoomTemplate>(), r => r.transform.parent.localScale.x < 1 && r.mustSpawnAtScale1);
		// Destroy takes effect at frame end, so a frame must pass before removed children stop
		// being found.
		Scene.Frame(0.1f);
		Assert.True(levels[0].name == "Level-22" && levels[0].FindChild("Rooms") == null && levels[1].FindChild("Rooms") != null && levels[3].FindChild("Spawner") == null);
	}

	[Fact]
	public void SizeLabel()
	{
		float[] metres = { 0.999f, 1, 999, 1000, 999e3f, 1e6f, 999e6f, 1e9f, 999e9f, 1e12f };
		// Units change at each power of 1000: 999 reads 999.0m and 1000 reads 1.0Km.
		Assert.Equal("999.0mm 1.0m 999.0m 1.0Km 999.0Km 1.0Mm 999.0Mm 1.0Gm 999.0Gm 1.0Tm", string.Join(" ", metres.Select(m => { hud.SetSizeLabel(m); return hud.sizeLabel.text; })));
		Scene.Frame(0.25f);
		Assert.Equal(2, hud.sizeLabel.transform.localScale.x, 3);
	}

	[Fact]
	public void NutrientsAndEvolving()
	{
		Play();
		Program.Touch(Make(1, game.nutrientPrefab));
		Scene.Frame(0.5f);
		Assert.Equal("0", hud.nutrientCount.text);
		Scene.Frame(0.5f);
		Assert.True(hud.nutrientCount.text == "1" && !hud.nutrientSprite.gameObject.activeSelf);

		player.nutrientsCollected = 4;
		Program.Touch(Make(1, game.evolverPrefab));
		// With 4 nutrients, Speed and Absorb at 3 are affordable and Boost at 5 is not; buying
		// speed leaves 4 − 3 = 1.
		Assert.Equal("SPEED:2 X5 0", hud.upgradeDescriptions[0].text + " " + hud.upgradeCosts[2].text + " " + Time.timeScale);
		Assert.Equal(new[] { true, true, false }, hud.upgradeButtons.Select(b => b.activeSelf));
		hud.BuySpeedPressed();
		Assert.True(!hud.evolveScreen.activeSelf && player.nextSpeedCost > 3 && hud.nutrientCount.text == "1" && hud.activeUpgradeSprites[0].spriteName == "hero_fast01");
		player.currSpeedLevel = 3;
		player.hasBoost = true;
		hud.ShowEvolve();
		Assert.Equal(new[] { false, true, false }, hud.upgradeChoices.Select(c => c.activeSelf));
	}

	[Fact]
	public void GrowingAndGates()
	{
		Play();
		GameObject[] blobs = { Make(0.05f), Make(0.5f), Make(0.5f), Make(1.5f) };
		Program.Touch(blobs[1]);
		player.currAbsorbLevel = 2;
		Program.Touch(blobs[2]);
		Scene.Frame(0.5f);
		Camera camera = MiopiaCamera.instance.GetComponent<Camera>();
		// Desired scale becomes 1 + 0.2×1×0.5 + 0.2×2×0.5 = 1.3; the camera, easing toward 13, is
		// past 11 after 0.5 s.
		Assert.True(blobs[0] == null && blobs[3].layer == 0 && hud.sizeLabel.text == "1.3mm" && camera.orthographicSize > 11);

		Rigidbody2D body = levels[0].GetComponent<LevelTemplate>().blobs[0].rigidbody2D;
		body.velocity = new Vector3(6, 0, 0);
		float scale = player.transform.localScale.x, size = camera.orthographicSize;
		Program.Touch(levels[0].FindChild("Gate").gameObject);
		Assert.Equal(new[] { 1f / 6, 1, 6 }, levels.Select(l => l.localScale.x));
		// Passing a gate divides everything by 6: velocity 6 becomes 1, mass 1 becomes 1/36, and
		// the player, camera and backgrounds shrink 6 times.
		Assert.True(body.velocity.x == 1 && body.mass == 1f / 36 && player.transform.localScale.x == scale / 6 && camera.orthographicSize == size / 6);
		Assert.Equal(1f / 6, BGManager.instance.backgrounds[0].localScale.x);
		Program.Touch(Make(0.5f / 6));
		// Desired scale 1.3/6 plus 0.2×2×0.5/6 is 0.25, which one gate shows as 0.001×0.25×6 = 1.5
		// mm.
		Assert.Equal("1.5mm", hud.sizeLabel.text);
	}

	[Fact]
	public void Moving()
	{
		Play();
		Input.axes["Horizontal"] = Input.axes["Boost"] = 1;
		Scene.Frame(0.1f);
		float slow = player.rigidbody2D.velocity.x;
		player.desiredScale = player.currSpeedLevel = 2;
		player.hasBoost = true;
		Scene.Frame(0.1f);
		// With boost unowned the speed is 5; at level 2 with boost it is 5×2×1×2 = 20, because the
		// scale is still 1 when velocity is set.
		Assert.True(player.rigidbody2D.velocity.x == 4 * slow && MiopiaCamera.instance.transform.position.x == player.transform.position.x);
		Assert.InRange(player.transform.localScale.x, 1.01f, 1.99f);
	}
}
