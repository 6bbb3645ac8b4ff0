/*
 * Builds and restyles a skater's visible character. It swaps the whole body prefab loaded from
 * Resources and keeps the SKINS part renderers pointed at the new body. Head, top, pants, shoe,
 * deck and color changes are forwarded to whichever of two Avater components is current. SetSkater
 * must run first, because it fills avMan, avWomen and avater, which the Change methods rely on.
 * SetAllTex replays a saved Hashtable of choices in a fixed order and ends with DesideBody, which
 * derives a body variant string from the current top and pants and rebuilds the body if needed.
 * Skin color and deck are stored per body index so that switching bodies restores them.
 */
using System.Collections;
using UnityEngine;

public class SkaterEdit : MonoBehaviour
{
	public Skater skater;
	private Avater avMan;
	private Avater avWomen;
	public Avater avater;

	[SerializeField] GameObject goPerson;
	[SerializeField] SkinnedMeshRenderer defHeads;
	[SerializeField] SkinnedMeshRenderer defTops;
	[SerializeField] SkinnedMeshRenderer defPants;
	[SerializeField] SkinnedMeshRenderer defShoes;
	[SerializeField] SkinnedMeshRenderer defDecks;
	[SerializeField] GameObject goShoes;
	[SerializeField] SkinnedMeshRenderer ShoesThin;
	[SerializeField] bool IsUI = false;
	public int numCurrentPerson = 0;
	public string numCurrentPersonTP = "t0p0";

	/// <summary>
	/// Skin color per body index 0 to 6. ChangeColorPersons overwrites the current body's slot, and
	/// ChangePersons reapplies slot n for bodies 0 to 4.
	/// </summary>
	private int[] skinColors = { 2, 2, 0, 0, 2, 2, 2 };
	/// <summary>
	/// Deck index per body index. ChangeDecks writes it, and ChangePersons reads it back so each
	/// body keeps its own deck.
	/// </summary>
	private int[] eachDecks = new int[7];

	/// <summary>
	/// Returns the shared UI instance when IsUI is set; otherwise returns the instance selected by
	/// this skater's position in DB.instance.Skaters.
	/// </summary>
	public SKINS GetSkins()
	{
		if (IsUI)
			return SKINS.instanceUI;

		return SKINS.GetSkinsInstance(DB.instance.Skaters.IndexOf(skater));
	}

	public void SetSkater()
	{
		// The body renderer is registered here because ChangePersons later treats its parent as
		// the old model root and destroys it.
		GetSkins().PersonBody = goPerson.transform.Find("body").GetComponent<SkinnedMeshRenderer>();

		if (defHeads != null) GetSkins().SetHeads(defHeads);
		if (defTops != null) GetSkins().SetTops(defTops);
		if (defPants != null) GetSkins().SetPants(defPants);
		if (defShoes != null) GetSkins().SetShoes(defShoes);
		if (defDecks != null) GetSkins().SetDecks();
		// The male Avater starts as current; ChangePersons switches to avWomen only for body 1.
		avMan = transform.Find("attachAvaterMan").GetComponent<Avater>();
		avWomen = transform.Find("attachAvaterWomen").GetComponent<Avater>();
		avater = avMan;
	}

	public void SetAllTex(Hashtable texs)
	{
		// "keep" switches the body type without touching the variant suffix; DesideBody at the end
		// recomputes the suffix once clothing is set.
		ChangePersons((int)texs["Persons"], "keep");
		ChangeColorPersons((int)texs["ColorPerson"]);
		// Clothing is applied only for bodies 0 and 1; every body still gets its deck.
		if ((int)texs["Persons"] == 0 || (int)texs["Persons"] == 1)
		{
			// For head 6 or above, ColorHair is applied while head 0 is current, then the chosen
			// head gets ColorBousi; heads 6 and 7 take TypeCap and head 8 takes TypeKnit.
			if ((int)texs["TexHeads"] >= 6)
			{
				ChangeHeads(0);
				ChangeColorHeads((int)texs["ColorHair"]);
				ChangeHeads((int)texs["TexHeads"]);
				ChangeColorHeads((int)texs["ColorBousi"]);
				if ((int)texs["TexHeads"] == 6 || (int)texs["TexHeads"] == 7)
					ChangeTypeHeads((int)texs["TypeCap"]);
				if ((int)texs["TexHeads"] == 8)
					ChangeTypeHeads((int)texs["TypeKnit"]);
			}
			else
			{
				ChangeHeads((int)texs["TexHeads"]);
				ChangeColorHeads((int)texs["ColorHair"]);
			}

			// The inner top is always applied with its color and type. A TexTops of 7 or more
			// makes a second ChangeTops call with the outer values.
			ChangeTops((int)texs["TexTopsInner"]);
			ChangeColorTops((int)texs["ColorInner"]);
			ChangeTypeTops((int)texs["TypeInner"]);
			if ((int)texs["TexTops"] >= 7)
			{
				ChangeTops((int)texs["TexTops"]);
				ChangeColorTops((int)texs["ColorOuter"]);
				ChangeTypeTops((int)texs["TypeOuter"]);
			}
			ChangePants((int)texs["TexPants"]);
			ChangeColorPants((int)texs["ColorPants"]);
			ChangeShoes((int)texs["TexShoes"]);
		}
		ChangeDecks((int)texs["TexDecks"]);
		DesideBody();
	}

	public T GetComponentByModel<T>()
	{
		return goPerson.GetComponent<T>();
	}

	public void DesideBody()
	{
		// Top code: tops 0 gives "0", tops 7 gives "1", tops 8 or more gives "2", other tops give
		// "2" if typed and "1" if not. Pants above 0 give "1". For example, tops 3 with type 0 and
		// pants 2 give "t1p1". Bodies above 1 keep "t0p0".
		string numTops = "0";
		string numPants = "0";
		if (numCurrentPerson <= 1)
		{
			if (avater.numCurrentTexTops == 0)
				numTops = "0";
			else if (avater.numCurrentTexTops == 7)
				numTops = "1";
			else if (avater.numCurrentTexTops >= 8)
				numTops = "2";
			else if (avater.GetCurrentTypeTops() > 0)
				numTops = "2";
			else
				numTops = "1";

			if (avater.numCurrentTexPants > 0)
				numPants = "1";
		}

		ChangePersons(numCurrentPerson, "t" + numTops + "p" + numPants);
	}

	public void ChangePersons(int n, string tp = "keep")
	{
		// Nothing is rebuilt when the body is unchanged and is above 1, or when it is 0 or 1 and
		// tp is "keep" or equal to the stored suffix. For example, body 0 with "t0p0" called as
		// (0, "t1p1") loads person_man_t1p1.
		if (n == numCurrentPerson)
		{
			if (n > 1)
				return;
			if (tp == numCurrentPersonTP || tp == "keep")
				return;
		}
		if(tp != "keep")
			numCurrentPersonTP = tp;

		// The old model root is found through the registered body and destroyed before the new
		// prefab is instantiated under this transform.
		var root = GetSkins().PersonBody.transform.parent;
		Destroy(root.gameObject);
		// Bodies 0 and 1 use the variant suffix, and 2 to 6 use fixed prefabs. Any other n falls
		// back to the man prefab.
		string personName = "Prefab/chara/person_man_" + numCurrentPersonTP;
		if (n == 1)
			personName = "Prefab/chara/person_women_" + numCurrentPersonTP;
		else if (n == 2)
			personName = "Prefab/chara/person_robot";
		else if (n == 3)
			personName = "Prefab/chara/person_skeleton";
		else if (n == 4)
			personName = "Prefab/chara/person_bear";
		else if (n == 5)
			personName = "Prefab/chara/person_man_low";
		else if (n == 6)
			personName = "Prefab/chara/person_woman_low";

		GameObject personRes = Resources.Load<GameObject>(personName);
		goPerson = Instantiate(personRes, transform);
		var body = goPerson.transform.Find("body");
		var model = body.GetComponent<SkinnedMeshRenderer>();
		GetSkins().PersonBody = model;
		GetSkins().SetParts(ShoesThin);
		numCurrentPerson = n;
		// Head, top, pants and thin-shoe renderers are shown only for human bodies 0 and 1.
		GetSkins().Heads.gameObject.SetActive(n <= 1);
		GetSkins().Tops.gameObject.SetActive(n <= 1);
		GetSkins().Pants.gameObject.SetActive(n <= 1);
		ShoesThin.gameObject.SetActive(n <= 1);
		if (n <= 1)
		{
			// The outgoing Avater is reset before the switch. The newly current one then reapplies
			// its stored head, top, pants and shoes to the new body, using the Shoes child of the
			// new prefab.
			avater.ResetPrefabName();
			if (n == 0)
				avater = avMan;
			else
				avater = avWomen;
			avater.ChangeHeads(avater.numCurrentTexHeads);
			avater.ChangeTops(avater.numCurrentTexTops);
			avater.ChangePants(avater.numCurrentTexPants);
			goShoes = goPerson.transform.Find("Shoes").gameObject;
			avater.ChangeShoes(avater.numCurrentTexShoes, goShoes, ShoesThin.gameObject);
		}
		// Bodies 5 and 6 skip both deck and skin color restoration; bodies above 1 leave avater
		// unchanged.
		if (n <= 4)
			avater.ChangeDecks(eachDecks[numCurrentPerson]);
		// Outside the UI, the skater's state and event components are rebound to the new model,
		// initialised, and put into POSE.
		if (!IsUI)
		{
			skater.skst = GetComponentByModel<SkaterState>();
			skater.eventReceiver = GetComponentByModel<EventReceiver>();
			skater.skst.Init();
			skater.skst.ToState(SkaterState.State.POSE);
		}
		if(n <= 4)
			ChangeColorPersons(skinColors[n]);
	}

	public void SetPose()
	{
		goPerson.GetComponent<SimpleAnimation>().Play("Pose");
	}

	public void ChangeHeads(int n)
	{
		avater.ChangeHeads(n);
	}

	public void ChangeTops(int n)
	{
		avater.ChangeTops(n);
	}

	public void ChangePants(int n)
	{
		avater.ChangePants(n);
	}

	public void ChangeShoes(int n)
	{
		// Looks up the Shoes object lazily when it has not been set yet.
		if (goShoes == null)
			goShoes = goPerson.transform.Find("Shoes").gameObject;
		avater.ChangeShoes(n, goShoes, ShoesThin.gameObject);
	}

	public void ChangeDecks(int n)
	{
		// Stores the deck for the current body before applying it, so ChangePersons can restore it
		// later.
		eachDecks[numCurrentPerson] = n;
		avater.ChangeDecks(n);
	}

	public void ChangeColorPersons(int n)
	{
		// The texture path is prefix + "_c" + n. For example, body 1 with n 2 loads fema_body_c2
		// on material 0 and fema_face_c2 on material 1. Bodies 2 to 4 change only material 0, and
		// bodies 5 and 6 use the male prefixes.
		string headPrefix = "male_face";
		string bodyPrefix = "male_body";
		if (numCurrentPerson == 1)
		{
			headPrefix = "fema_face";
			bodyPrefix = "fema_body";
		}
		if (numCurrentPerson == 2)
			bodyPrefix = "robo";
		else if (numCurrentPerson == 3)
			bodyPrefix = "skul";
		else if (numCurrentPerson == 4)
			bodyPrefix = "bear";

		GetSkins().PersonBody.materials[0].mainTexture = Resources.Load<Texture>("Texture/persons/" + bodyPrefix + "_c" + n);
		if(numCurrentPerson <= 1)
			GetSkins().PersonBody.materials[1].mainTexture = Resources.Load<Texture>("Texture/persons/" + headPrefix + "_c" + n);
		skinColors[numCurrentPerson] = n;
	}

	public void ChangeColorHeads(int n)
	{
		avater.ChangeColorHeads(n);
	}

	public void ChangeColorTops(int n)
	{
		avater.ChangeColorTops(n);
	}

	public void ChangeColorPants(int n)
	{
		avater.ChangeColorPants(n);
	}

	public void ChangeTypeHeads(int n) {
		avater.ChangeTypeHeads(n);
	}

	public void ChangeTypeTops(int n) {
		avater.ChangeTypeTops(n);
	}

	public int GetMainColorPersons()
	{
		// Returns the stored value for the current body rather than reading it back from the
		// material.
		return skinColors[numCurrentPerson];
	}

	public int GetMainColorHeads()
	{
		return avater.GetMainColorHeads();
	}

	public int GetMainColorTops()
	{
		return avater.GetMainColorTops();
	}

	public int GetMainColorPants()
	{
		return avater.GetMainColorPants();
	}

	public int GetCurrentTypeHeads()
	{
		return avater.GetCurrentTypeHeads();
	}

	public int GetCurrentTypeTops()
	{
		return avater.GetCurrentTypeTops();
	}
}
