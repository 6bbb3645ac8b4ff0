/*
 * Glare shape presets, with Custom first at value 0.
 */
namespace MK.Glow
{
	public enum GlareStyle
	{
		Custom,
		Line,
		Tri,
		Cross,
		DistortedCross,
		Star,
		Flake
	}
}
