// Stand-in for Unity's audio (AudioSource, AudioClip) and asset bundles (AssetBundle). There is no
// sound device: a source writes a line to the console for each sound it starts or stops, and a
// bundle file is read as one PCM WAV clip. Written from the callers in src/; it is not Unity.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		internal AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip(name, (float)lengthSamples / frequency);
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float time;
		public float volume = 1f;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			Console.WriteLine("AudioSource " + name + ": Play " + (clip == null ? "(no clip)" : clip.name));
			isPlaying = clip != null;
		}

		public void Stop()
		{
			Console.WriteLine("AudioSource " + name + ": Stop " + (clip == null ? "(no clip)" : clip.name));
			isPlaying = false;
			time = 0f;
		}

		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("AudioSource " + name + ": PlayOneShot " + clip.name);
		}

		// Called by the frame loop: a looping source wraps at the clip's end, another stops there.
		internal void Advance(float dt)
		{
			if (!isPlaying)
			{
				return;
			}
			time += dt;
			if (time >= clip.length)
			{
				if (loop && clip.length > 0f)
				{
					time %= clip.length;
				}
				else
				{
					isPlaying = false;
					time = 0f;
				}
			}
		}
	}

	public class AssetBundle : Object
	{
		private byte[] data;

		/// <summary>
		/// Null when the file does not exist.
		/// </summary>
		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			return new AssetBundle { name = Path.GetFileName(path), data = File.ReadAllBytes(path) };
		}

		/// <summary>
		/// The bundle's WAV as a clip of that name: its length is the data size over the byte rate.
		/// </summary>
		public T LoadAsset<T>(string name) where T : Object
		{
			int byte_rate = 0;
			int size = 0;
			for (int p = 12; p + 8 <= data.Length; )
			{
				string id = Encoding.ASCII.GetString(data, p, 4);
				int chunk = BitConverter.ToInt32(data, p + 4);
				if (id == "fmt ")
				{
					byte_rate = BitConverter.ToInt32(data, p + 16);
				}
				else if (id == "data")
				{
					size = chunk;
				}
				p += 8 + chunk + (chunk & 1);
			}
			return new AudioClip(name, byte_rate > 0 ? (float)size / byte_rate : 0f) as T;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			data = null;
		}
	}
}
