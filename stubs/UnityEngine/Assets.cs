// Stands in for Unity's asset and audio types (state only, no sound; textures hold pixels that a camera's Render
// clears to its background, as nothing is drawn), plus third-party names the scripts import.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object { }
	public class RenderTexture : Texture
	{
		internal readonly int w, h;
		internal readonly Color[] pixels;

		public RenderTexture(int width, int height, int depth) { w = width; h = height; pixels = new Color[width * height]; }

		/// <summary>The texture ReadPixels reads.</summary>
		public static RenderTexture active { get; set; }
	}

	public class Texture2D : Texture
	{
		readonly int w, h;
		readonly Color[] pixels;

		public Texture2D(int width, int height) { w = width; h = height; pixels = new Color[width * height]; }

		/// <summary>Copies a rect of the active render texture (rows from the bottom) to (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					pixels[(destY + y) * w + destX + x] = rt.pixels[((int)source.y + y) * rt.w + (int)source.x + x];
		}

		public void Apply() { }

		/// <summary>An 8-bit RGBA PNG, top row first.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = h - 1; y >= 0; y--) {
					z.WriteByte(0);
					for (int x = 0; x < w; x++) {
						Color c = pixels[y * w + x];
						foreach (float v in new[] { c.r, c.g, c.b, c.a }) z.WriteByte((byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f));
					}
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			chunk(png, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w,
				(byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 6, 0, 0, 0 });
			chunk(png, "IDAT", raw.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Length, type, data and the CRC-32 of type and data.
		static void chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[data.Length + 4];
			for (int i = 0; i < 4; i++) b[i] = (byte)type[i];
			data.CopyTo(b, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte x in b) {
				crc ^= x;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			crc = ~crc;
			int n = data.Length;
			s.Write(new byte[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n });
			s.Write(b);
			s.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
		}
	}
	public class Sprite : Object { }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		/// <summary>True from Play until Stop (clips have no length here).</summary>
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = (object)clip != null;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}
}

namespace UnityEngine.Rendering
{
	public struct RenderTargetIdentifier { }
}

namespace MK.Glow
{
	public struct RenderDimension { }
}

/// <summary>Photon's remote-call marker; nothing calls these methods here.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute { }

// Namespaces the scripts import but never use.
namespace Doozy.Engine { internal static class Placeholder { } }
namespace Doozy.Engine.Nody { internal static class Placeholder { } }
namespace Doozy.Engine.Soundy { internal static class Placeholder { } }
namespace Doozy.Engine.UI { internal static class Placeholder { } }
namespace EasyMobile { internal static class Placeholder { } }
namespace ESM { internal static class Placeholder { } }
namespace UnityEngine.Advertisements { internal static class Placeholder { } }
namespace UnityEngine.Networking { internal static class Placeholder { } }
namespace UnityEngine.Purchasing { internal static class Placeholder { } }
namespace ExitGames.Client.Photon { internal static class Placeholder { } }
