// Stand-in for Unity's rendering data (Mesh, MeshFilter, Renderer, Material, Texture2D) and its
// audio, animation and font objects. Nothing is drawn or heard: meshes are really combined, pixels
// really copied, and the playing sound and material values are recorded as data. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		/// <summary>Appends the meshes, each moved by its matrix when useMatrices is set.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			// mergeSubMeshes is ignored and one index list is built, whereas Unity with
			// mergeSubMeshes false keeps each input as its own submesh.
			List<Vector3> v = new List<Vector3>();
			List<Vector2> u = new List<Vector2>();
			List<int> t = new List<int>();
			foreach (CombineInstance c in combine)
			{
				if (c.mesh == null) continue;
				int offset = v.Count;
				foreach (Vector3 p in c.mesh.vertices) v.Add(useMatrices ? c.transform.MultiplyPoint3x4(p) : p);
				for (int i = 0; i < c.mesh.vertices.Length; i++) u.Add(i < c.mesh.uv.Length ? c.mesh.uv[i] : new Vector2());
				foreach (int index in c.mesh.triangles) t.Add(index + offset);
			}
			vertices = v.ToArray();
			uv = u.ToArray();
			triangles = t.ToArray();
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), uv = (Vector2[])uv.Clone(), triangles = (int[])triangles.Clone() };
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		private bool m_Instanced;
		public Mesh sharedMesh;

		/// <summary>The first read gives this filter its own copy of the shared mesh.</summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) sharedMesh = new Mesh();
				else if (!m_Instanced) sharedMesh = sharedMesh.Copy();
				m_Instanced = true;
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				m_Instanced = true;
			}
		}
	}

	public class Renderer : Component
	{
		private bool m_Instanced;
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new Material[] { value }; }
		}

		/// <summary>The first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !m_Instanced) sharedMaterial = new Material(sharedMaterial);
				m_Instanced = true;
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				m_Instanced = true;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		public Texture mainTexture;

		public Material(string name) { this.name = name; }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
		}

		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }

		public float GetFloat(string propertyName)
		{
			float value;
			return m_Floats.TryGetValue(propertyName, out value) ? value : 0f;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { RGB24, RGBA32 }

	public class Texture2D : Texture
	{
		private readonly Color[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			// format and mipmap are ignored in this stub.
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

		public Color GetPixel(int x, int y) { return m_Pixels[y * width + x]; }

		/// <summary>Copies a block of colors, row by row from the bottom, into the rectangle at x, y.</summary>
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int row = 0; row < blockHeight; row++)
				for (int column = 0; column < blockWidth; column++)
					m_Pixels[(y + row) * width + x + column] = colors[row * blockWidth + column];
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

		public void Apply() { }
	}

	public enum SkinQuality { Auto, Bone1, Bone2, Bone4 }

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool mute;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }

		public void Stop() { isPlaying = false; }

		/// <summary>
		/// Pause here only clears isPlaying, the same as Stop, while Unity keeps the playback
		/// position for UnPause.
		/// </summary>
		public void Pause() { isPlaying = false; }

		/// <summary>
		/// PlayOneShot does nothing here, while Unity plays the clip once alongside whatever the
		/// source is playing.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AudioListener : Behaviour
	{
	}

	public class Animator : Behaviour
	{
		public static int StringToHash(string name)
		{
			// The hash is a plain polynomial over the characters, so its ids do not match the ones
			// Unity's StringToHash returns.
			int hash = 17;
			foreach (char c in name) hash = unchecked(hash * 31 + c);
			return hash;
		}

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

		public void SetTrigger(int id) { }
	}

	public class Font : Object
	{
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

	public enum LightProbeUsage { Off, BlendProbes, UseProxyVolume }

	public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}
