// Stand-in for the rest of the Unity engine that the scripts in src/ call: values (Vector3,
// Quaternion, Color), Time, Application, Screen, Debug, Random, Resources, assets and attributes.
// Written from those callers; it is not Unity.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0f, 0f, 0f); }
		}

		public static Vector3 one
		{
			get { return new Vector3(1f, 1f, 1f); }
		}
	}

	/// <summary>
	/// A rotation kept as its Euler angles, each in 0..360, which is all that the scripts read back.
	/// </summary>
	public struct Quaternion
	{
		private Vector3 euler;

		public static Quaternion identity
		{
			get { return new Quaternion(); }
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return new Quaternion { euler = new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)) };
		}

		public Vector3 eulerAngles
		{
			get { return euler; }
		}

		private static float Wrap(float angle)
		{
			angle %= 360f;
			return angle < 0f ? angle + 360f : angle;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color white
		{
			get { return new Color(1f, 1f, 1f, 1f); }
		}

		public static Color gray
		{
			get { return new Color(0.5f, 0.5f, 0.5f, 1f); }
		}

		public static bool operator ==(Color lhs, Color rhs)
		{
			return lhs.r == rhs.r && lhs.g == rhs.g && lhs.b == rhs.b && lhs.a == rhs.a;
		}

		public static bool operator !=(Color lhs, Color rhs)
		{
			return !(lhs == rhs);
		}
	}

	public static class Time
	{
		public static float unscaledDeltaTime { get; internal set; }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// The running exe's folder plus "/(exe name)_Data", with forward slashes, as a player gives it.
		/// </summary>
		public static string dataPath
		{
			get
			{
				string exe = Assembly.GetEntryAssembly().Location;
				return (Path.GetDirectoryName(exe) + "/" + Path.GetFileNameWithoutExtension(exe) + "_Data").Replace('\\', '/');
			}
		}

		/// <summary>
		/// Destroys every object and ends the frame loop.
		/// </summary>
		public static void Quit()
		{
			Engine.Quit();
		}
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		/// <summary>
		/// From min up to, but not including, max.
		/// </summary>
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Every path holds an empty prefab named after its last part; a prefab is not in the scene.
		/// </summary>
		public static Object Load(string path)
		{
			return new GameObject(Path.GetFileName(path), false);
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	public class Sprite : Object
	{
	}

	public class BoxCollider2D : Behaviour
	{
	}

	public abstract class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}

namespace UnityEngine.Rendering
{
	public static class SplashScreen
	{
		public static bool isFinished
		{
			get { return true; }
		}
	}
}
