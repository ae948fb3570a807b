/*
 * Builds a chain of nested levels. Each new level is spawned around the previous one at six times
 * its scale. SetupGame resets all state and builds the first two levels. NewGatePassed shrinks
 * everything by six (levels, blobs, player, camera and backgrounds), then adds one more level, so
 * the newest levels stay near unit scale. GenerateLevel adds each level's arrays to shared prefab
 * pools, trims old levels, and fits one unit-scale room slot of the new level over the previous
 * level. It then fills the level with blobs, rooms, nutrients and evolvers. UpdateBlobColliders
 * culls or re-layers blobs by comparing their size with the player's.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GameManager : SingletonMonoBehaviour<GameManager> 
{		
	public GameObject			nutrientPrefab;
	public GameObject			evolverPrefab;
	public GameObject[] 		levelPrefabs;

	public GameObject[]			level1BlobPrefabs;
	public GameObject[]			level2BlobPrefabs;
	public GameObject[]			level3BlobPrefabs;
	public GameObject[]			level4BlobPrefabs;
	public GameObject[]			level5BlobPrefabs;

	public GameObject[]			level1RoomPrefabs;
	public GameObject[]			level2RoomPrefabs;
	public GameObject[]			level3RoomPrefabs;
	public GameObject[]			level4RoomPrefabs;
	public GameObject[]			level5RoomPrefabs;

	/// <summary>
	/// Once levelCount reaches 5, level 1 is destroyed. Each later level destroys the level four
	/// steps older.
	/// </summary>
	public const int MAX_LEVELS_VISIBLE = 4;
	public int levelCount { get; set; }


	LevelTemplate 					latestLevel;

	/// <summary>
	/// These pools only grow. Level N draws from the arrays of levels 1 through N, and after level
	/// 5 they stay fixed until SetupGame clears them.
	/// </summary>
	List<GameObject>				blobPrefabs = new List<GameObject>();
	List<GameObject>				roomPrefabs = new List<GameObject>();

	/// <summary>
	/// Entries are never removed until SetupGame runs, so index i always holds level i+1. The
	/// trimming in GenerateLevel depends on this, even after an entry's object is destroyed.
	/// </summary>
	List<LevelTemplate>				currLevels = new List<LevelTemplate>();

	/// <summary>
	/// Makes the instructions appear only on the first SetupGame.
	/// </summary>
	bool							firstSetup = true;


 	public void SetupGame()
	{
		levelCount = 0;

		foreach (LevelTemplate level in currLevels)
			if (level != null)
				Destroy (level.gameObject);

		currLevels.Clear ();
		blobPrefabs.Clear ();
		roomPrefabs.Clear ();
		latestLevel = null;

		MiopiaPlayer.instance.SetupGame();

		// The first call builds level 1 at unit scale at the origin. The second builds level 2
		// around it at scale 6.
		GenerateLevel();
		GenerateLevel();

		if (firstSetup)
		{
			HUDManager.instance.ShowInstructions();
			firstSetup = false;
		}
	}
	
	public void NewGatePassed()
	{
		foreach (LevelTemplate level in currLevels)
		{
			if (level != null)
			{
				// Everything is divided by the same factor, so relative layout and motion look
				// unchanged. Mass is divided by 36 (6 squared), matching the area shrink in 2D.
				level.transform.localPosition /= 6;
				level.transform.localScale /= 6;
			}

			foreach (GameObject o in level.blobs)
			{
				if (o != null && o.rigidbody2D != null)
				{
					o.rigidbody2D.velocity /= 6;
					o.rigidbody2D.mass /= 36;
				}
			}
		}

		MiopiaPlayer.instance.transform.localPosition /= 6;
		MiopiaPlayer.instance.transform.localScale /= 6;

		MiopiaPlayer.instance.rigidbody2D.velocity /= 6;
		MiopiaPlayer.instance.rigidbody2D.mass /= 36;

		// The target scale is divided as well, so any growth the player is animating toward stays
		// in proportion.
		MiopiaPlayer.instance.desiredScale /= 6;

		MiopiaCamera.instance.ScaleDownCamera(6);
		BGManager.instance.ScaleDownBGs(6);
		GenerateLevel();
	}
	
	public void GenerateLevel ()
	{	
		levelCount++;

		// Pools accumulate. For example, level 3 can spawn prefabs from the level 1, 2 and 3
		// arrays.
		if (levelCount == 1)
		{
			blobPrefabs.AddRange(level1BlobPrefabs);
			roomPrefabs.AddRange(level1RoomPrefabs);
		}
		
		if (levelCount == 2)
		{
			blobPrefabs.AddRange(level2BlobPrefabs);
			roomPrefabs.AddRange(level2RoomPrefabs);
		}
		
		if (levelCount == 3)
		{
			blobPrefabs.AddRange(level3BlobPrefabs);
			roomPrefabs.AddRange(level3RoomPrefabs);
		}
		
		if (levelCount == 4)
		{
			blobPrefabs.AddRange(level4BlobPrefabs);
			roomPrefabs.AddRange(level4RoomPrefabs);
		}
		
		
		if (levelCount == 5)
		{
			blobPrefabs.AddRange(level5BlobPrefabs);
			roomPrefabs.AddRange(level5RoomPrefabs);
		}
		
		
		if (levelCount > MAX_LEVELS_VISIBLE)
			Destroy (currLevels[levelCount-MAX_LEVELS_VISIBLE-1].gameObject);

		// With the limit of 4, levelCount 4 removes only the Rooms child of level 1. levelCount 5
		// destroys level 1 and strips the rooms from level 2. A level therefore loses its rooms
		// one step before it is removed entirely.
		if (levelCount > MAX_LEVELS_VISIBLE-1)
			Destroy (currLevels[levelCount-MAX_LEVELS_VISIBLE].transform.FindChild("Rooms").gameObject);

		int prefabIndex;

		// The first level always uses prefab 0. Later levels pick one at random.
		if (levelCount == 1)
			prefabIndex = 0;
		else
			prefabIndex = Random.Range(0, levelPrefabs.Length);

		GameObject newLevel = Instantiate(levelPrefabs[prefabIndex]) as GameObject;
		LevelTemplate newLevelTemplate = newLevel.GetComponent<LevelTemplate>();

		newLevel.name = "Level-" + levelCount;
		newLevel.transform.localScale = Vector3.one;
		newLevel.transform.localPosition = Vector3.zero;
		newLevel.transform.localRotation = Quaternion.identity;

		int roomSlotIndex = -1;

		// The previous level is captured before latestLevel is overwritten, because it is needed
		// for scale and placement.
		LevelTemplate oldLevelTemplate = latestLevel;

		latestLevel = newLevel.GetComponent<LevelTemplate>();
		currLevels.Add (latestLevel);
				
		if (oldLevelTemplate != null)
		{
			newLevel.transform.localScale = new Vector3 (6 * oldLevelTemplate.transform.localScale.x, 6 * oldLevelTemplate.transform.localScale.y, 1);

			// Picks a random slot whose x scale is exactly 1. The level prefab must have at least
			// one such slot, or this loop does not end.
			do
				roomSlotIndex = Random.Range(0, latestLevel.roomSlots.Length);
			while (latestLevel.roomSlots[roomSlotIndex].localScale.x != 1.0f);
			
			// Scale is already applied and position is still zero here, so this places the chosen
			// slot exactly on the previous level's world position.
			newLevel.transform.localPosition = oldLevelTemplate.transform.position - latestLevel.roomSlots[roomSlotIndex].position;
		}

		// Each unit of slot x scale subtracts 5. For example, four slots at scale 1 give 190 - 20
		// = 170.
		float gateWidth = 190;

		foreach (Transform slot in latestLevel.roomSlots)
			gateWidth -= slot.localScale.x * 5;

		List<float> blobSizeList = new List<float>();

		// For gateWidth 170 the counts are ceil(17.89) = 18 of size 0.5, then 17 of 0.7, 16 of 1,
		// and so on, with fewer blobs at each larger size.
		int currBlobCount = Mathf.CeilToInt(gateWidth/9.5f);

		for (int i = 0; i < currBlobCount; i++)
			blobSizeList.Add(0.5f);

		currBlobCount = Mathf.CeilToInt(0.9f * gateWidth/9.5f);

		for (int i = 0; i < currBlobCount; i++)
			blobSizeList.Add(0.7f);

		currBlobCount = Mathf.CeilToInt(0.85f * gateWidth/9.5f);

		for (int i = 0; i < currBlobCount; i++)
			blobSizeList.Add(1);

		currBlobCount = Mathf.CeilToInt(0.8f * gateWidth/9.5f);

		for (int i = 0; i < currBlobCount; i++)
			blobSizeList.Add(1.5f);

		currBlobCount = Mathf.CeilToInt(0.7f * gateWidth/9.5f);

		for (int i = 0; i < currBlobCount; i++)
			blobSizeList.Add(2);

		currBlobCount = Mathf.CeilToInt(0.6f * gateWidth/9.5f);

		for (int i = 0; i < currBlobCount; i++)
			blobSizeList.Add(2.7f);

		currBlobCount = Mathf.CeilToInt(0.5f * gateWidth/9.5f);

		for (int i = 0; i < currBlobCount; i++)
			blobSizeList.Add(3.5f);

		currBlobCount = Mathf.CeilToInt(0.3f * gateWidth/9.5f);

		for (int i = 0; i < currBlobCount; i++)
			blobSizeList.Add(4.5f);


		// Pads with 0.5 so every spawn slot gets a size. Any sizes beyond the slot count are left
		// unused.
		for (int i = blobSizeList.Count; i < latestLevel.spawnSlots.Count; i++)
			blobSizeList.Add(0.5f);

		// Shuffles the list by giving each element a random sort key.
		blobSizeList = blobSizeList.OrderBy(a => Random.value).ToList();
		int blobSizeCounter = 0;

		foreach (Transform spawnSlot in latestLevel.spawnSlots)
		{			
			GameObject newBlob = Instantiate (blobPrefabs[Random.Range(0, blobPrefabs.Count)], spawnSlot.position, spawnSlot.rotation) as GameObject;
			newBlob.transform.parent = newLevel.transform;

			newLevelTemplate.blobs.Add (newBlob);

			// Scale is local to the level, so blob sizes follow the level's own scale.
			newBlob.transform.localScale = blobSizeList[blobSizeCounter++] * Vector3.one;
		}

		// The Spawner children are only needed for their positions, which Awake already collected.
		foreach (Transform child in latestLevel.transform)
			if (child.name == "Spawner")
				Destroy (child.gameObject);

		foreach (Transform slot in latestLevel.roomSlots)
		{
			// Skips the slot that holds the previous level. On level 1, roomSlotIndex stays -1, so
			// every slot gets a room.
			if (roomSlotIndex >= 0 && slot == latestLevel.roomSlots[roomSlotIndex])
				continue;

			int roomIndex;

			// Rerolls until the prefab is allowed. Slots scaled below 1 reject rooms flagged
			// mustSpawnAtScale1.
			do
			{
				roomIndex = Random.Range (0, roomPrefabs.Count);
			}
			while (slot.localScale.x < 1 && roomPrefabs[roomIndex].GetComponent<RoomTemplate>().mustSpawnAtScale1);

			GameObject newRoom = Instantiate(roomPrefabs[roomIndex]) as GameObject;
			newRoom.transform.parent = slot;

			newRoom.transform.localScale = Vector3.one;
			newRoom.transform.localPosition = Vector3.zero;

			// Gives the room one of four right-angle rotations at random.
			switch(Random.Range (0, 4))
			{
				case 0:
					newRoom.transform.localRotation = Quaternion.Euler(0, 0, 0);
					break;
				case 1:
					newRoom.transform.localRotation = Quaternion.Euler(0, 0, 90);
					break;
				case 2:
					newRoom.transform.localRotation = Quaternion.Euler(0, 0, -90);
					break;
				case 3:
					newRoom.transform.localRotation = Quaternion.Euler(0, 0, 180);
					break;
			}
			
			
			foreach (Transform spawnSlot in newRoom.GetComponent<RoomTemplate>().spawnSlots)
			{			
				GameObject newBlob = Instantiate (blobPrefabs[Random.Range(0, blobPrefabs.Count)], spawnSlot.position, spawnSlot.rotation) as GameObject;
				newBlob.transform.parent = newLevel.transform;

				newLevelTemplate.blobs.Add (newBlob);

				// Room blobs are parented to the level, so they take the slot's scale relative to
				// the level.
				newBlob.transform.localScale = newRoom.transform.parent.localScale;
			}

			foreach (Transform nutrientSlot in newRoom.GetComponent<RoomTemplate>().nutrientSlots)
			{
				// Each slot has a 30% chance of nothing, 60% of a nutrient and 10% of an evolver.
				float r = Random.value;
				GameObject prefabToInstantiate = null;

				if (r < 0.3f)
					continue;
				else
				if (r < 0.9f)
					prefabToInstantiate = nutrientPrefab;
				else
					prefabToInstantiate = evolverPrefab;

				GameObject newThing = Instantiate(prefabToInstantiate, nutrientSlot.position, nutrientSlot.rotation) as GameObject;
				newThing.transform.parent = newRoom.transform;
				newThing.transform.localScale = Vector3.one;
			}
		}
		
		UpdateBlobColliders();
	}	

	/// <summary>
	/// Works on every object in the scene tagged "blob", measured against the player's world scale.
	/// With player scale 1, a blob at 0.05 is destroyed, a blob at 0.5 moves to layer
	/// "blob-smaller", and a blob at 2 is left unchanged.
	/// </summary>
	public void UpdateBlobColliders()
	{
		foreach (GameObject blob in GameObject.FindGameObjectsWithTag("blob"))
		{
			if (blob.transform.lossyScale.x < 0.1f * MiopiaPlayer.instance.transform.lossyScale.x)
				Destroy(blob);
			else
			if (blob.transform.lossyScale.x < MiopiaPlayer.instance.transform.lossyScale.x)
				blob.layer = LayerMask.NameToLayer("blob-smaller");
		}
	}
}
