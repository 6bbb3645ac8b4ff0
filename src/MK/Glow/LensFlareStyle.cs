/*
 * Lens flare presets, with Custom first at value 0.
 */
namespace MK.Glow
{
	public enum LensFlareStyle
	{
		Custom,
		Average,
		MultiAverage,
		Old,
		OldFocused,
		Distorted
	}
}
