/*
 * Shrinks the backgrounds by a factor, dividing both their local position and their scale.
 */
using UnityEngine;

public class BGManager : SingletonMonoBehaviour<BGManager> 
{
	public Transform[]			backgrounds;

	public void ScaleDownBGs(float scaleFactor)
	{
		foreach (Transform bg in backgrounds)
		{
			bg.localPosition /= scaleFactor;
			bg.localScale /= scaleFactor;
		}
	}
}
