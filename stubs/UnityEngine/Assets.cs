// Stands in for Unity's asset and audio types (state only, no pixels or sound), plus third-party names the scripts import.
using System;

namespace UnityEngine
{
	public class Texture : Object { }
	public class RenderTexture : Texture { }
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
