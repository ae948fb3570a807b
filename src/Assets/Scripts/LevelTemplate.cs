/*
 * Describes a level prefab's layout. Room slots are assigned in the inspector. Spawn slots are
 * collected at Awake from the children of any child named "Spawner". The blobs list starts empty
 * for GameManager to fill. Gizmos show each room slot's size, spawner icons and the level's bounds
 * in the editor.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelTemplate : MonoBehaviour 
{
	public Transform[] 			roomSlots;
	public List<Transform> 		spawnSlots { get; set; }

	public List<GameObject>		blobs { get; set; }

	void Awake ()
	{
		spawnSlots = new List<Transform>();
		blobs = new List<GameObject>();

		foreach (Transform child in transform)
		{
			if (child.name == "Spawner")
			{
				foreach (Transform spawnSlot in child)
					spawnSlots.Add(spawnSlot);
			}
		}
	}

	void OnDrawGizmos()
	{
		foreach(Transform slot in roomSlots)
		{
			if (slot != null)
			{
				Gizmos.matrix = slot.localToWorldMatrix;
				// The gizmo matrix is set to the slot's transform, so the 20-unit cube shows the
				// slot's scale and rotation.
				Gizmos.DrawWireCube(Vector3.zero, 20.0f * Vector3.one);
			}
		}

		Gizmos.matrix = Matrix4x4.identity;

		foreach(Transform child in transform)
			if (child.name == "Spawner")
				Gizmos.DrawIcon (child.position, "spawn.png");

		Gizmos.DrawWireCube(transform.position, 120.0f * transform.lossyScale);
	}
	
}
