/*
 * Read-only width, height and RenderDimension that any implementing type must expose.
 */
namespace MK.Glow
{
	internal interface IDimension
	{
		int width { get; }

		int height { get; }

		RenderDimension renderDimension { get; }
	}
}
