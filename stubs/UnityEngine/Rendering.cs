// Stands in for UnityEngine's drawing side, state only: Camera, renderers, Material, TextMesh, ParticleSystem.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> all = new List<Camera>();

		public Camera() { all.Add(this); }

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => c == null);
				foreach (Camera c in all)
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float depth { get; set; }
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public float aspect => (float)pixelWidth / pixelHeight;

		/// <summary>Nothing is drawn: the target texture is cleared to the background.</summary>
		public void Render()
		{
			if ((object)targetTexture != null) Array.Fill(targetTexture.pixels, backgroundColor);
		}

		/// <summary>A ray from the near plane through a screen point (pixels, origin bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3((2f * pos.x / pixelWidth - 1f) * th * aspect, (2f * pos.y / pixelHeight - 1f) * th, 1f);
			Transform t = transform;
			Vector3 dir = t.rotation * local;
			return new Ray(t.position + dir * nearClipPlane, dir);
		}
	}

	public class Material : Object
	{
		/// <summary>The renderer this material is the own instance of (Renderer.materials).</summary>
		[NonSerialized] internal Renderer owner;

		/// <summary>Not in Unity (which takes a Shader): a blank material for hosts and tests.</summary>
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
		}

		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public Vector2 mainTextureOffset { get; set; }
	}

	public class Renderer : Component
	{
		Material[] mats = new Material[0];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get => mats.Length > 0 ? mats[0] : null;
			set
			{
				Material[] m = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1];
				m[0] = value;
				mats = m;
			}
		}

		/// <summary>A copy of the array; assign it back to change the renderer.</summary>
		public Material[] sharedMaterials
		{
			get => (Material[])mats.Clone();
			set => mats = value == null ? new Material[0] : (Material[])value.Clone();
		}

		/// <summary>The renderer's own copies, made on first access, named "… (Instance)".</summary>
		public Material[] materials
		{
			get
			{
				Material[] m = (Material[])mats.Clone();
				for (int i = 0; i < m.Length; i++)
					if (m[i] != null && (object)m[i].owner != this)
					{
						m[i] = new Material(m[i]) { owner = this };
						m[i].name += " (Instance)";
					}
				mats = m;
				return (Material[])m.Clone();
			}
			set => sharedMaterials = value;
		}

		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set => sharedMaterial = value;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		Transform[] boneArray = new Transform[0];

		public Transform rootBone { get; set; }
		public Transform[] bones
		{
			get => (Transform[])boneArray.Clone();
			set => boneArray = value == null ? new Transform[0] : (Transform[])value.Clone();
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[2];


		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= points.Length) return;
			Vector3[] p = (Vector3[])points.Clone();
			p[index] = position;
			points = p;
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing;

		public bool isPlaying => playing;
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}
}
