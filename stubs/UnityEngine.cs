// Stand-in for the Unity engine, run by the host (Scene), with no physics or rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661

namespace UnityEngine;

public class Object
{
	internal bool	destroyed;

	public static bool operator ==(Object a, Object b)
	{
		return (object)a == null || a.destroyed ? (object)b == null || b.destroyed : (object)a == b;
	}

	public static bool operator !=(Object a, Object b)
	{
		return !(a == b);
	}

	// Fields that point inside the original point into the copy.
	public static Object Instantiate(GameObject original, Vector3? position = null, Quaternion? rotation = null)
	{
		Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
		GameObject clone = original.Copy(copies);

		// Only public fields are copied onto the clone, unlike Unity, which also copies private
		// fields marked SerializeField.
		foreach (KeyValuePair<Object, Object> pair in copies)
			foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				field.SetValue(pair.Value, CopyOf(field.GetValue(pair.Key), copies));

		clone.transform.position = position ?? original.transform.position;
		clone.transform.localRotation = rotation ?? original.transform.rotation;

		// Awake goes to every copied behaviour even when the copy is inactive, whereas Unity waits
		// until the object is activated.
		foreach (MonoBehaviour behaviour in copies.Values.OfType<MonoBehaviour>())
			behaviour.Send("Awake");

		return clone;
	}

	static object CopyOf(object value, Dictionary<Object, Object> copies)
	{
		Array array = value as Array;

		if (array == null)
			return value is Object && copies.ContainsKey((Object)value) ? copies[(Object)value] : value;

		array = (Array)array.Clone();

		for (int i = 0; i < array.Length; i++)
			array.SetValue(CopyOf(array.GetValue(i), copies), i);

		return array;
	}

	// At the frame's end.
	public static void Destroy(GameObject obj)
	{
		Scene.destroying.Add(obj);
	}

	public static T[] FindObjectsOfType<T>() where T : Component
	{
		return Scene.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
	}
}

public static class Scene
{
	internal static List<GameObject>	objects = new List<GameObject>();
	internal static List<GameObject>	destroying = new List<GameObject>();

	public static void Frame(float seconds)
	{
		Time.deltaTime = seconds * Time.timeScale;
		Time.time += Time.deltaTime;
		MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();

		foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
		{
			behaviour.started = true;
			behaviour.Send("Start");
		}

		// Bodies only drift by velocity; with no collision detection, contact messages run only
		// when sent by hand, unlike Unity's physics.
		foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
			body.transform.position += Time.deltaTime * body.velocity;

		foreach (MonoBehaviour behaviour in behaviours)
			behaviour.Send("Update");

		Clear(false);
	}

	// Destroys what is due, or all.
	public static void Clear(bool everything)
	{
		foreach (GameObject o in (everything ? objects : destroying).ToArray())
			o.DestroyNow();

		destroying.Clear();
	}
}

public class GameObject : Object
{
	public string	name;
	/// <summary>
	/// Any tag string is accepted here, while Unity throws for a tag that is not defined.
	/// </summary>
	public string	tag = "Untagged";
	public int	layer;
	public bool	activeSelf = true;
	internal List<Component>	components = new List<Component>();

	public GameObject(string name)
	{
		this.name = name;
		Scene.objects.Add(this);
		transform = (Transform)Add(typeof(Transform));
	}

	public Transform transform { get; private set; }

	public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

	public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

	public T AddComponent<T>() where T : Component
	{
		Component component = Add(typeof(T));

		if (activeInHierarchy && component is MonoBehaviour)
			((MonoBehaviour)component).Send("Awake");

		return (T)component;
	}

	Component Add(Type type)
	{
		Component component = (Component)Activator.CreateInstance(type);
		component.gameObject = this;
		components.Add(component);
		return component;
	}

	public T GetComponent<T>() where T : Component
	{
		return components.OfType<T>().FirstOrDefault();
	}

	public void SetActive(bool value)
	{
		// Only sets the flag: unlike Unity, activation sends no Awake or OnEnable, and
		// deactivation sends no OnDisable.
		activeSelf = value;
	}

	public void SendMessage(string methodName, params object[] value)
	{
		foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>())
			behaviour.Send(methodName, value);
	}

	public static GameObject[] FindGameObjectsWithTag(string tag)
	{
		return Scene.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
	}

	internal GameObject Copy(Dictionary<Object, Object> copies)
	{
		GameObject copy = new GameObject(name);
		copies[this] = copy;
		copies[transform] = copy.transform;

		foreach (Component component in components.Skip(1))
			copies[component] = copy.Add(component.GetType());

		foreach (Transform child in transform)
			child.gameObject.Copy(copies).transform.Attach(copy.transform);

		return copy;
	}

	internal void DestroyNow()
	{
		foreach (Transform child in transform)
			child.gameObject.DestroyNow();

		destroyed = true;
		components.ForEach(c => c.destroyed = true);
		transform.Attach(null);
		Scene.objects.Remove(this);
	}
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }

	public Transform transform { get { return gameObject.transform; } }

	public string name { get { return gameObject.name; } }

	public Rigidbody2D rigidbody2D { get { return gameObject.rigidbody2D; } }

	public T GetComponent<T>() where T : Component
	{
		return gameObject.GetComponent<T>();
	}
}

public class MonoBehaviour : Component
{
	internal bool	started;

	internal void Send(string message, object[] args = null)
	{
		MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

		// A missing method is skipped silently, whereas Unity's SendMessage logs an error by
		// default.
		if (method != null)
			method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
	}
}

public class Transform : Component, IEnumerable
{
	public Vector3	localPosition;
	public Vector3	localScale = Vector3.one;
	public Quaternion	localRotation;
	Transform	parentTransform;
	List<Transform>	children = new List<Transform>();

	public Quaternion rotation { get { return new Quaternion { angle = localRotation.angle + (parent == null ? 0 : parent.rotation.angle) }; } }

	public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

	public Matrix4x4 localToWorldMatrix { get { return new Matrix4x4 { position = position, angle = rotation.angle, scale = lossyScale }; } }

	Matrix4x4 parentMatrix { get { return parent == null ? Matrix4x4.identity : parent.localToWorldMatrix; } }

	public Vector3 position
	{
		get { return parentMatrix.MultiplyPoint(localPosition); }
		set { localPosition = parentMatrix.Inverse(value, true); }
	}

	// Keeps the world position, rotation and scale.
	public Transform parent
	{
		get { return parentTransform; }
		set
		{
			Matrix4x4 world = localToWorldMatrix;
			Attach(value);
			localScale = parentMatrix.Inverse(world.scale, false);
			localRotation.angle = world.angle - parentMatrix.angle;
			position = world.position;
		}
	}

	internal void Attach(Transform newParent)
	{
		if (parentTransform != null)
			parentTransform.children.Remove(this);

		parentTransform = newParent;

		if (newParent != null)
			newParent.children.Add(this);
	}

	public Transform FindChild(string name)
	{
		return children.FirstOrDefault(c => c.name == name);
	}

	public IEnumerator GetEnumerator()
	{
		return children.ToArray().GetEnumerator();
	}
}

public struct Vector3
{
	public float	x, y, z;

	public Vector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static readonly Vector3	zero = new Vector3(), one = new Vector3(1, 1, 1);

	public static Vector3 Scale(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}

	public static Vector3 operator +(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static Vector3 operator -(Vector3 a, Vector3 b)
	{
		return a + -1 * b;
	}

	public static Vector3 operator *(float d, Vector3 a)
	{
		return Scale(new Vector3(d, d, d), a);
	}

	public static Vector3 operator /(Vector3 a, float d)
	{
		return new Vector3(a.x / d, a.y / d, a.z / d);
	}

	public override string ToString()
	{
		return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}
}

// The turn about z, in degrees.
public struct Quaternion
{
	internal float	angle;

	public static readonly Quaternion	identity;

	/// <summary>
	/// Keeps only the z angle; Unity's Euler uses x and y too.
	/// </summary>
	public static Quaternion Euler(float x, float y, float z)
	{
		return new Quaternion { angle = z };
	}
}

public struct Matrix4x4
{
	internal Vector3	position, scale;
	internal float	angle;

	public static readonly Matrix4x4	identity = new Matrix4x4 { scale = Vector3.one };

	public Vector3 MultiplyPoint(Vector3 point)
	{
		return position + Turn(Vector3.Scale(scale, point), angle);
	}

	internal Vector3 Inverse(Vector3 v, bool point)
	{
		v = point ? Turn(v - position, -angle) : v;
		return new Vector3(v.x / scale.x, v.y / scale.y, v.z / scale.z);
	}

	static Vector3 Turn(Vector3 v, float degrees)
	{
		double radians = degrees * Math.PI / 180;
		float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
		return new Vector3(cos * v.x - sin * v.y, sin * v.x + cos * v.y, v.z);
	}
}

public static class Mathf
{
	public static int CeilToInt(float f)
	{
		return (int)Math.Ceiling(f);
	}

	public static bool Approximately(float a, float b)
	{
		return Math.Abs(a - b) <= 1e-6f * Math.Max(Math.Abs(a), Math.Abs(b));
	}

	public static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * Math.Clamp(t, 0, 1);
	}

	public static float SmoothStep(float from, float to, float t)
	{
		t = Math.Clamp(t, 0, 1);
		return Lerp(from, to, t * t * (3 - 2 * t));
	}

	public static float Pow(float f, float p)
	{
		return (float)Math.Pow(f, p);
	}
}

public static class Random
{
	static System.Random	generator = new System.Random();

	public static int seed { set { generator = new System.Random(value); } }

	public static float value { get { return (float)generator.NextDouble(); } }

	public static int Range(int min, int max)
	{
		return generator.Next(min, max);
	}
}

public static class Time
{
	public static float	timeScale = 1, time, deltaTime;
}

public static class LayerMask
{
	public static string[]	names = new string[32];

	public static int NameToLayer(string layerName)
	{
		// Only names set in names are known, so Default gives -1 here but 0 in Unity.
		return Array.IndexOf(names, layerName);
	}
}

// A button is an axis at 1.
public static class Input
{
	public static Dictionary<string, float>	axes = new Dictionary<string, float>();

	public static float GetAxis(string axisName)
	{
		// An axis never set reads 0, whereas Unity throws for an axis not set up in its input
		// settings.
		return axes.GetValueOrDefault(axisName);
	}

	public static bool GetButton(string buttonName)
	{
		return GetAxis(buttonName) != 0;
	}
}

public class Camera : Component
{
	public float	orthographicSize;
}

public class Rigidbody2D : Component
{
	public Vector3	velocity;
	public float	mass = 1;
}

public class Collider2D : Component
{
}

public class Collision2D
{
	public GameObject	gameObject;
}

public static class Gizmos
{
	public static Matrix4x4	matrix = Matrix4x4.identity;

	public static void DrawWireCube(Vector3 center, Vector3 size)
	{
		Console.WriteLine("gizmo: wire cube at " + matrix.MultiplyPoint(center) + " of " + Vector3.Scale(matrix.scale, size));
	}

	public static void DrawIcon(Vector3 center, string name)
	{
		Console.WriteLine("gizmo: icon " + name + " at " + center);
	}
}

public class RequireComponent : Attribute
{
	/// <summary>
	/// Does nothing here, whereas Unity adds the required component when the script is added.
	/// </summary>
	public RequireComponent(Type requiredComponent)
	{
	}
}
