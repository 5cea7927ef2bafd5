// Stand-in for Unity's rendering, audio, effect and art types (Renderer, Material, Shader, Texture, Sprite, AudioClip, AudioSource, Light, Projector, ParticleSystem, Gizmos): they hold their values and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

		public Shader()
		{
		}

		/// <summary>Every shader name is known here: the same name gives the same shader.</summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_Found.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				s_Found[name] = shader;
			}
			return shader;
		}
	}

	public class Texture : Object
	{
		public Texture()
		{
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}
	}

	public class Sprite : Object
	{
		public Sprite()
		{
		}
	}

	public class AudioClip : Object
	{
		public AudioClip()
		{
		}
	}

	/// <summary>A material holds named colours, floats, textures and texture offsets and scales.</summary>
	public class Material : Object
	{
		private Shader m_Shader;
		private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		private Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
		// The renderer this material is the own copy of (set by Renderer.material), else null.
		internal Renderer instanceOwner;

		public Material()
		{
		}

		public Material(Shader shader)
		{
			m_Shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			m_Shader = source.m_Shader;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
			m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
		}

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetColor(string name, Color value) { m_Colors[name] = value; }

		// A colour never set reads white, the usual default of a shader's tint.
		public Color GetColor(string name)
		{
			Color value;
			return m_Colors.TryGetValue(name, out value) ? value : Color.white;
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public float GetFloat(string name)
		{
			float value;
			return m_Floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }

		public Texture GetTexture(string name)
		{
			Texture value;
			return m_Textures.TryGetValue(name, out value) ? value : null;
		}

		public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }

		public Vector2 GetTextureOffset(string name)
		{
			Vector2 value;
			return m_Offsets.TryGetValue(name, out value) ? value : Vector2.zero;
		}

		public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }

		public Vector2 GetTextureScale(string name)
		{
			Vector2 value;
			return m_Scales.TryGetValue(name, out value) ? value : new Vector2(1f, 1f);
		}
	}

	/// <summary>
	/// A renderer holds its materials. As in Unity, material and materials give this renderer its own copies
	/// (made once); sharedMaterial and sharedMaterials give the materials as they are. A renderer given no
	/// material has one blank material.
	/// </summary>
	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		// Never changed in place, only replaced, so copies of the renderer may share it.
		[SerializeField] private Material[] m_Materials;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		Material[] Slots
		{
			get
			{
				if (m_Materials == null || m_Materials.Length == 0)
				{
					Material blank = new Material();
					blank.name = "Default-Material";
					m_Materials = new Material[] { blank };
				}
				return m_Materials;
			}
		}

		// Replaces every material that is not yet this renderer's own by its own copy.
		Material[] OwnSlots()
		{
			Material[] slots = Slots;
			Material[] own = null;
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i] != null && !ReferenceEquals(slots[i].instanceOwner, this))
				{
					if (own == null)
					{
						own = (Material[])slots.Clone();
					}
					Material copy = new Material(slots[i]);
					copy.name = slots[i].name + " (Instance)";
					copy.instanceOwner = this;
					own[i] = copy;
				}
			}
			if (own != null)
			{
				m_Materials = own;
			}
			return m_Materials;
		}

		public Material sharedMaterial
		{
			get { return Slots[0]; }
			set { SetFirst(value); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])Slots.Clone(); }
			set { m_Materials = value == null ? null : (Material[])value.Clone(); }
		}

		public Material material
		{
			get { return OwnSlots()[0]; }
			set { SetFirst(value); }
		}

		public Material[] materials
		{
			get { return (Material[])OwnSlots().Clone(); }
			set { m_Materials = value == null ? null : (Material[])value.Clone(); }
		}

		void SetFirst(Material value)
		{
			Material[] slots = (Material[])Slots.Clone();
			slots[0] = value;
			m_Materials = slots;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class Light : Behaviour
	{
		[SerializeField] private float m_Intensity = 1f;
		[SerializeField] private Color m_Color = Color.white;

		public float intensity
		{
			get { return m_Intensity; }
			set { m_Intensity = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public class Projector : Behaviour
	{
		[SerializeField] private Material m_Material;

		// A projector given no material has a blank one, as the fading scripts read and write its colour.
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
					m_Material.name = "Default-Material";
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	/// <summary>Plays nothing: it only records whether it was told to play.</summary>
	public class ParticleSystem : Component
	{
		[SerializeField] private bool m_IsPlaying;

		public bool isPlaying
		{
			get { return m_IsPlaying; }
		}

		public void Play()
		{
			m_IsPlaying = true;
		}

		public void Stop()
		{
			m_IsPlaying = false;
		}
	}

	/// <summary>Plays nothing: clips have no length here, so Play marks it playing until Stop.</summary>
	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_Clip;
		[SerializeField] private bool m_Loop;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private bool m_Mute;
		private bool m_Playing;

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Math.Max(0f, Math.Min(1f, value)); }
		}

		public bool mute
		{
			get { return m_Mute; }
			set { m_Mute = value; }
		}

		public bool isPlaying
		{
			get { return m_Playing; }
		}

		public void Play()
		{
			m_Playing = m_Clip != null;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
		}
	}

	/// <summary>Gizmos are drawn by the editor only: the calls keep the colour and draw nothing.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
