/*
 * Shared MK.Glow settings types: quality, pipeline, priority and workflow enums, plus a struct
 * that groups a render texture with its target identifier and an int.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace MK.Glow
{
	public enum Quality
	{
		Ultra = 1,
		High = 2,
		Medium = 4,
		Low = 8,
		VeryLow = 12
	}

	internal enum RenderPipeline
	{
		Legacy,
		SRP
	}

	public enum RenderPriority
	{
		Quality = 0,
		Balanced = 1,
		Performance = 2
	}

	internal struct RenderTarget
	{
		internal RenderTexture       renderTexture;
		internal RenderTargetIdentifier renderTargetIdentifier;
		internal int                 identifier;
	}

	public enum Workflow
	{
		Threshold,
		Selective,
		Natural
	}
}
