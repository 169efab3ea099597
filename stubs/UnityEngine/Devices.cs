// Stand-in for Unity's devices and assets: audio plays nothing but writes "sound: CLIP" for each clip it
// starts audibly; cameras, materials, renderers, texts, UI images, animators, sprites and textures hold values.
using System;

namespace UnityEngine
{
	/// <summary>
	/// AudioSource derives isPlaying from clip length against Time.unscaledTime, and a copied
	/// Material takes only color and mainTexture, unlike Unity, which copies the shader and all its
	/// properties.
	/// </summary>
	public class AudioClip : Object
	{
		public float length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, mute;
		bool paused;
		float endsAt;

		public bool isPlaying { get { return !paused && Time.unscaledTime < endsAt; } }

		void start(AudioClip c, float v)
		{
			if (c == null) return;
			endsAt = Math.Max(endsAt, loop && c == clip ? float.MaxValue : Time.unscaledTime + c.length);
			if (v > 0f && !mute) Console.WriteLine("sound: " + c.name);
		}

		public void Play() { endsAt = 0f; paused = false; start(clip, volume); }
		public void PlayOneShot(AudioClip c) { start(c, volume); }
		public void PlayOneShot(AudioClip c, float volumeScale) { start(c, volume * volumeScale); }
		public void Stop() { endsAt = 0f; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
	}

	public class Texture : Object { }
	public class Sprite : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			color = mat.color;
			mainTexture = mat.mainTexture;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool ownMaterial;

		public Material material
		{
			get
			{
				// The copy keeps the shared material's name, whereas Unity adds "(Instance)" to
				// it.
				if (!ownMaterial) sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
				ownMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Animator : Behaviour { }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public float fillAmount = 1f;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}
}
