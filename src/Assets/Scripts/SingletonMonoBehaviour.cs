/*
 * Each Awake overwrites instance, so the last-woken object of type T is the one reachable.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	public static T instance { get; private set; }

	protected virtual void Awake()
	{
		instance = (T)this;
	}
}
