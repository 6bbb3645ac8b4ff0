/*
 * Two anti-flicker strengths, Balanced at 0 and Strong at 1.
 */
namespace MK.Glow
{
	public enum AntiFlickerMode
	{
		Balanced,
		Strong
	}
}
