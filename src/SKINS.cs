/*
 * Holds the skinned renderers that make up one character's body, outfit and board. Shared
 * instances are kept for gameplay, for UI, and for up to ten indexed slots, each created on first
 * access. The setters store a renderer and rebind it to PersonBody's root bone and bone array so
 * the clothing deforms with the body's skeleton. PersonBody must therefore be assigned before any
 * setter runs.
 */
using UnityEngine;

public class SKINS
{
	private static SKINS[] mInstances = new SKINS[10];
	private static SKINS mInstance = null;
	private static SKINS mInstanceUI = null;

	public SkinnedMeshRenderer PersonBody;
	public SkinnedMeshRenderer Heads;
	public SkinnedMeshRenderer Tops;
	public SkinnedMeshRenderer Pants;
	public SkinnedMeshRenderer Shoes;
	public SkinnedMeshRenderer Decks;

	private SKINS()
	{
	}

	public static SKINS instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new SKINS();
			}
			return mInstance;
		}
	}

	public static SKINS instanceUI
	{
		get
		{
			if (mInstanceUI == null)
			{
				mInstanceUI = new SKINS();
			}
			return mInstanceUI;
		}
	}

	/// <summary>
	/// Valid indices are 0 to 9. Any other index throws on the array access.
	/// </summary>
	public static SKINS GetSkinsInstance(int ind)
	{
		if (mInstances[ind] == null)
		{
			mInstances[ind] = new SKINS();
		}
		return mInstances[ind];
	}

	public void SetParts(SkinnedMeshRenderer smr)
	{
		smr.rootBone = PersonBody.rootBone;
		smr.bones = PersonBody.bones;
	}

	public void SetHeads(SkinnedMeshRenderer heads)
	{
		Heads = heads;
		SetParts(Heads);
	}

	public void SetTops(SkinnedMeshRenderer tops)
	{
		Tops = tops;
		SetParts(Tops);
	}

	public void SetPants(SkinnedMeshRenderer pants)
	{
		Pants = pants;
		SetParts(Pants);
	}

	public void SetShoes(SkinnedMeshRenderer shoes)
	{
		Shoes = shoes;
		SetParts(Shoes);
	}

	public void SetDecks()
	{
		// The board renderer is taken from a sibling named "skateboard" under PersonBody's parent,
		// not passed in.
		Decks = PersonBody.transform.parent.Find("skateboard").GetComponent<SkinnedMeshRenderer>();
		SetParts(Decks);
	}
}
