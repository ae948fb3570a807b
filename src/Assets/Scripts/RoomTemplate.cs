/*
 * Data for a room prefab: spawn points, nutrient points and a scale-1 spawn flag.
 */
using UnityEngine;

public class RoomTemplate : MonoBehaviour 
{
	public Transform[]			spawnSlots;
	public Transform[]			nutrientSlots;
	public bool					mustSpawnAtScale1;
}
