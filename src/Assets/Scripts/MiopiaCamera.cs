/*
 * Keeps the camera over the player at z -10. Camera size eases with SmoothStep from its size at
 * the call to a target over a set duration. ScaleDownCamera divides position and size, then makes
 * the new size the target so no animation starts.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
public class MiopiaCamera : SingletonMonoBehaviour<MiopiaCamera> 
{
	float				oldSize;
	float				desiredSize;
	float				resizeDuration;
	float				resizeStartTime;
	Camera				cam;	
	
	protected override void Awake()
	{
		base.Awake();
		
		cam = GetComponent<Camera>();
		desiredSize = cam.orthographicSize;
	}
	
	public void ResizeCamera(float size, float resizeDuration)
	{
		oldSize = cam.orthographicSize;
		desiredSize = size;
		this.resizeDuration = resizeDuration;
		resizeStartTime = Time.time;

		// A zero duration jumps straight to the target. Update then sees the sizes match and never
		// divides by zero.
		if (resizeDuration == 0.0f)
			cam.orthographicSize = size;
	}

	public void ScaleDownCamera(float scaleFactor)
	{
		transform.localPosition /= scaleFactor;

		cam.orthographicSize /= scaleFactor;
		desiredSize = cam.orthographicSize;
	}
	
	void Update()
	{
		if (!Mathf.Approximately(cam.orthographicSize, desiredSize))
			cam.orthographicSize = Mathf.SmoothStep(oldSize, desiredSize, (Time.time - resizeStartTime)/resizeDuration);
		
		transform.localPosition = new Vector3(MiopiaPlayer.instance.transform.position.x, MiopiaPlayer.instance.transform.position.y, -10);
	}
}
