/*
 * Holds one skater's current outfit as indices and colour numbers, and turns them into loaded
 * prefabs and textures. Change methods update an index, build a prefab name from it plus the
 * person and type, and call a replaceModel method that swaps the mesh only when that name differs;
 * each swap then repaints textures from the stored colours. ChangeColor methods repaint without
 * swapping meshes. Heads and tops depend on each other: the tops 9 type 2 model has a variant
 * chosen by the current head, so head changes may reload the tops. IsChangeFace compares the state
 * with DB.instance.Textures, and ReserveTextures writes it back.
 */
using UnityEngine;

public class Avater : MonoBehaviour
{

    [SerializeField]
    private int numThisPerson;                              // 0 for man, 1 for women!
    [SerializeField]
    private Transform skaterTr;

    [SerializeField]
    private SkaterEdit skedi;

    /// <summary>
    /// Selected item per slot, each an index 0 to 9 into the matching name array below;
    /// InnerTexture is the last t-shirt (0 to 6) chosen, which stays worn under outer tops.
    /// </summary>
    public int numCurrentTexHeads = 2;
    public int numCurrentTexTops = 1;
    public int numCurrentTexPants = 2;
    public int numCurrentTexShoes = 0;
    public int numCurrentTexDecks = 0;
    public int InnerTexture = 1;

    /// <summary>
    /// Colour numbers index colorNames: bousiColor applies while headwear (heads 6 or above) is on
    /// and hairColor otherwise; outerColor applies to tops 7 or above and innerColor to tops 0 to
    /// 6. The type fields pick prefab variants for the same selection.
    /// </summary>
    private int bousiColor = 2;
    private int hairColor = 1;
    private int outerColor = 0;
    private int innerColor = 0;
    private int pantsColor = 4;
    private int outerType = 0;
    private int innerType = 0;
    private int capType = 0;
    private int knitType = 0;

    /// <summary>
    /// Name of the prefab currently instantiated per slot; the replaceModel methods skip all work
    /// when the requested name matches it.
    /// </summary>
    private string strCurrentPrefabHeads = "hair_m2";
    private string strCurrentPrefabTops = "tops_m1_tp0";
    private string strCurrentPrefabPants = "pants_m2";

    /// <summary>
    /// Indices 0 to 5 are hairstyles, 6 and 7 caps, 8 knit and 9 hat; ChangeColorHeads relies on
    /// these ranges.
    /// </summary>
    private string[] headsTextureNamesMan = { "hair_boz", "hair_spo", "hair_mid", "hair_mid", "hair_mid", "hair_mbn", "cap", "cap", "knit", "hat" };
    private string[] headsTextureNamesWomen = { "hair_mid", "hair_mid", "hair_mid", "hair_mid", "hair_mid", "hair_mbn", "cap", "cap", "knit", "hat" };
    private string[] topsTextureNames = { "t_muji", "t_muji", "t_logo", "t_ride", "t_xtrm", "t_raglan", "t_skl", "flannel", "flannel", "hoodie" };
    private string[] decksTextureNames = { "muji", "wing", "grg", "zxcv", "gus", "monster", "fta", "samp", "piero", "skl" };
    private string[] shoesTextureNames = { "0_white", "0_black", "0_brown", "0_blue", "0_red", "1_gray", "1_mnkr", "1_blbr", "1_grape", "1_green" };
    /// <summary>
    /// Suffixes shared by every colour number, e.g. 4 gives _blue.
    /// </summary>
    private string[] colorNames = { "_white", "_gray", "_black", "_brown", "_blue", "_green", "_red", "_purple", "_gb", "_yellow" };

    void Awake() 
    {
        // Every Change method dereferences skedi, so the parent's SkaterEdit is used when none was
        // assigned in the Inspector.
        if (skedi == null)
            skedi = transform.parent.GetComponent<SkaterEdit>();
    }

    /// <summary>
    /// Built names always start with a slot prefix and so never match a cleared one, which makes
    /// the next replaceModel call for each slot reload its prefab.
    /// </summary>
    public void ResetPrefabName()
    {
        strCurrentPrefabHeads = string.Empty;
        strCurrentPrefabTops = string.Empty;
        strCurrentPrefabPants = string.Empty;
    }

    public void ChangeHeads(int n)
    {
        // The hoodie (tops 9, type 2) has a plain model and an "s" model chosen by head, so while
        // it is worn the tops may need reloading; this runs before numCurrentTexHeads changes
        // because the checks compare the old head with the new one.
        if (numCurrentTexTops == 9 && GetCurrentTypeTops() == 2)
        {
            if (numThisPerson == 0)
            {
                // For men, heads 0, 1, 4 and 5 take the "s" model, and a reload happens only if
                // the old head used the plain one (2, 3, or 6 and up). Example: head 2 to head 0
                // loads tops_m9_tp2s.
                if (n == 0 || n == 1 || n == 4 || n == 5)
                {
                    if (numCurrentTexHeads == 2 || numCurrentTexHeads == 3 || numCurrentTexHeads >= 6)
                        replaceModelTops("tops_m9_tp2s");
                }
                else
                {
                    if (numCurrentTexHeads < 6 && numCurrentTexHeads != 2 && numCurrentTexHeads != 3)
                        replaceModelTops("tops_m9_tp2");
                }
            }
            else if (numThisPerson == 1)
            {
                // For women the "s" heads are 2 to 5, matching getNameModelTops.
                if (n == 2 || n == 3 || n == 4 || n == 5)
                {
                    if (numCurrentTexHeads < 2 || numCurrentTexHeads >= 6)
                        replaceModelTops("tops_w9_tp2s");
                }
                else
                {
                    if (numCurrentTexHeads < 6 && numCurrentTexHeads >= 2)
                        replaceModelTops("tops_w9_tp2");
                }
            }
        }

        numCurrentTexHeads = n;

        // Only caps (6, 7) and knit (8) have a type; other heads pass 0, which getNameModelHeads
        // does not use for them.
        int tp = 0;
        if (n == 6 || n == 7)
            tp = capType;
        else if (n == 8)
            tp = knitType;

        replaceModelHeads(getNameModelHeads(n, tp));
    }

    public void ChangeTops(int n)
    {
        numCurrentTexTops = n;
        int tp = outerType;

        // Tops 0 to 6 are t-shirts: they become the remembered inner texture and use innerType.
        // Tops 7 to 9 use outerType and leave InnerTexture as it was, so two-material tops keep
        // showing it underneath.
        if (n >= 0 && n <= 6)
        {
            InnerTexture = n;
            tp = innerType;
        }

        // replaceModelTops returns false when the prefab name is unchanged. For example, t-shirts
        // 2 and 3 both map to tops_m1_tp0 when innerType is 0, so only the slot 0 texture is
        // swapped here.
        if (!replaceModelTops(getNameModelTops(n, tp)))
        {
            string s = topsTextureNames[n] + colorNames[n >= 7 ? outerColor : innerColor];
            skedi.GetSkins().Tops.materials[0].mainTexture = Resources.Load<Texture>("Texture/tops/" + s);
            if (n <= 6) InnerTexture = n;
        }
    }

    public void ChangePants(int n)
    {
        numCurrentTexPants = n;
        string s = "m";
        if (numThisPerson == 1) s = "w";

        // Example: a woman choosing 3 gives pants_w3; the stored colour is reapplied inside
        // replaceModelPants.
        string name = "pants_" + s + n.ToString();
        replaceModelPants(name);
    }

    public void ChangeShoes(int n, GameObject shoes, GameObject shoes_thin)
    {
        numCurrentTexShoes = n;
        // Example: n 6 gives shoes1_mnkr.
        string s = "shoes" + shoesTextureNames[n];

        // Indices 0 to 4 use the shoes mesh and 5 to 9 the thin one. The chosen renderer is
        // registered first so the texture below lands on it, and then only that object stays
        // active.
        if (n < 5)
        {
            skedi.GetSkins().SetShoes(shoes.GetComponent<SkinnedMeshRenderer>());
        }
        else
        {
            skedi.GetSkins().SetShoes(shoes_thin.GetComponent<SkinnedMeshRenderer>());
        }

        skedi.GetSkins().Shoes.materials[0].mainTexture = Resources.Load<Texture>("Texture/shoes/" + s);
        shoes.SetActive(n <= 4);
        shoes_thin.gameObject.SetActive(n >= 5);
    }

    public void ChangeDecks(int n)
    {
        numCurrentTexDecks = n;
        // Example: n 3 loads Texture/decks/deck_zxcv.
        string s = "deck_" + decksTextureNames[n];

        skedi.GetSkins().SetDecks();
        skedi.GetSkins().Decks.materials[0].mainTexture = Resources.Load<Texture>("Texture/decks/" + s);
    }

    private string getNameModelHeads(int te, int ty)
    {
        // Example: a woman with te 7 and ty 1 gives head_w7_tp1, while a man with te 3 gives
        // head_m3, since only 6 to 8 carry a type.
        string s = "m";
        if (numThisPerson == 1) s = "w";

        string name = "head_" + s + te.ToString();
        if (te == 6 || te == 7 || te == 8)
            name += "_tp" + ty.ToString();

        return name;
    }

    private string getNameModelTops(int te, int ty)
    {
        string s = "m";
        if (numThisPerson == 1) s = "w";

        // T-shirts 1 to 6 share one model, so a man with te 4 and ty 1 gets tops_m1_tp1. Te 0 gets
        // tops_m0, with no type.
        if (te >= 1 && te <= 6) te = 1;

        string name = "tops_" + s + te.ToString();
        if (te != 0)
            name += "_tp" + ty.ToString();

        // The type 2 hoodie adds "s" for the same heads that ChangeHeads treats that way, e.g. a
        // woman wearing head 3 gets tops_w9_tp2s.
        if (te == 9 && ty == 2)
        {
            if (numThisPerson == 0)
            {
                if (numCurrentTexHeads < 6 && numCurrentTexHeads != 2 && numCurrentTexHeads != 3)
                    name += "s";
            }
            else if (numThisPerson == 1)
            {
                if (numCurrentTexHeads < 6 && numCurrentTexHeads >= 2)
                    name += "s";
            }
        }

        return name;
    }

    private void replaceModelHeads(string prefabName)
    {
        if (prefabName == strCurrentPrefabHeads) return;
        // The current renderer is the named child of an instantiated prefab, so destroying its
        // parent removes that whole clone before the new one is placed under skaterTr.
        Destroy(skedi.GetSkins().Heads.transform.parent.gameObject);

        GameObject prefab = Resources.Load<GameObject>("Prefab/chara/" + prefabName);
        GameObject clone = Instantiate(prefab, skaterTr);

        skedi.GetSkins().SetHeads(clone.transform.Find("hair").GetComponent<SkinnedMeshRenderer>());
        strCurrentPrefabHeads = prefabName;

        // A fresh clone carries its prefab's own textures, so the stored colour is reapplied:
        // bousiColor for headwear, hairColor for hair.
        if (numCurrentTexHeads >= 6)
            ChangeColorHeads(bousiColor);
        else
            ChangeColorHeads(hairColor);
    }

    private bool replaceModelTops(string prefabName)
    {
        // Returning false lets ChangeTops fall back to retexturing the existing mesh.
        if (prefabName == strCurrentPrefabTops) return false;
        Destroy(skedi.GetSkins().Tops.transform.parent.gameObject);


        GameObject prefab = Resources.Load<GameObject>("Prefab/chara/" + prefabName);
        GameObject clone = Instantiate(prefab, skaterTr);

        skedi.GetSkins().SetTops(clone.transform.Find("tops").GetComponent<SkinnedMeshRenderer>());
        strCurrentPrefabTops = prefabName;

        // Example: hoodie (9) with outerColor 4 gives hoodie_blue on slot 0. If the model has a
        // second material, InnerTexture 2 with innerColor 0 gives t_logo_white on slot 1.
        string s = topsTextureNames[numCurrentTexTops] + colorNames[innerColor];
        if (numCurrentTexTops >= 7)
        {
            s = topsTextureNames[numCurrentTexTops] + colorNames[outerColor];
        }

        skedi.GetSkins().Tops.materials[0].mainTexture = Resources.Load<Texture>("Texture/tops/" + s);
        
        if (skedi.GetSkins().Tops.materials.Length == 2)
        {
            string s2 = topsTextureNames[InnerTexture] + colorNames[innerColor];
            skedi.GetSkins().Tops.materials[1].mainTexture = Resources.Load<Texture>("Texture/tops/" + s2);
        }

        return true;
    }

    private bool replaceModelPants(string prefabName)
    {
        // Works like the other slots; the stored pantsColor is then painted on the new mesh.
        if (prefabName == strCurrentPrefabPants) return false;
        Destroy(skedi.GetSkins().Pants.transform.parent.gameObject);

        GameObject prefab = Resources.Load<GameObject>("Prefab/chara/" + prefabName);
        GameObject clone = Instantiate(prefab, skaterTr);

        skedi.GetSkins().SetPants(clone.transform.Find("pants").GetComponent<SkinnedMeshRenderer>());
        strCurrentPrefabPants = prefabName;

        ChangeColorPants(pantsColor);
        return true;
    }

    public void ChangeColorHeads(int n)
    {
        // With headwear on, one material shows the hair under it, always drawn with the hair_mid
        // name (index 3) in hairColor, and the other shows the headwear in bousiColor.
        if (numCurrentTexHeads >= 6)
        {
            bousiColor = n;

            string s = headsTextureNamesMan[3] + "_c" + hairColor.ToString();
            string s2 = headsTextureNamesMan[numCurrentTexHeads] + colorNames[bousiColor];

            if (numThisPerson == 1)
            {
                s = headsTextureNamesWomen[3] + "_c" + hairColor.ToString();
                s2 = headsTextureNamesWomen[numCurrentTexHeads] + colorNames[bousiColor];
            }

            // Knit type 2 uses its own knitC texture.
            if (numCurrentTexHeads == 8 && knitType == 2)
                s2 = "knitC" + colorNames[bousiColor];

            // Men's knit and hat (8, 9) hold the two materials in the opposite order, so the
            // textures trade slots.
            if (numCurrentTexHeads >= 8 && numThisPerson == 0)
            {
                skedi.GetSkins().Heads.materials[1].mainTexture = Resources.Load<Texture>("Texture/heads/" + s);
                skedi.GetSkins().Heads.materials[0].mainTexture = Resources.Load<Texture>("Texture/heads/" + s2);
            }
            else
            {
                skedi.GetSkins().Heads.materials[0].mainTexture = Resources.Load<Texture>("Texture/heads/" + s);
                skedi.GetSkins().Heads.materials[1].mainTexture = Resources.Load<Texture>("Texture/heads/" + s2);
            }
        }
        else
        {
            hairColor = n;
            // Example: a man with head 1 and colour 2 loads hair_spo_c2.
            string s = headsTextureNamesMan[numCurrentTexHeads] + "_c" + hairColor.ToString();
            if (numThisPerson == 1)
                s = headsTextureNamesWomen[numCurrentTexHeads] + "_c" + hairColor.ToString();

            skedi.GetSkins().Heads.materials[0].mainTexture = Resources.Load<Texture>("Texture/heads/" + s);
        }
    }

    public void ChangeColorTops(int n)
    {
        // The colour is stored as inner or outer by the current top's range, and only slot 0 is
        // repainted; a second material keeps its texture.
        if (numCurrentTexTops >= 0 && numCurrentTexTops <= 6)
            innerColor = n;
        else
            outerColor = n;

        string s = topsTextureNames[numCurrentTexTops] + colorNames[n];
        skedi.GetSkins().Tops.materials[0].mainTexture = Resources.Load<Texture>("Texture/tops/" + s);
    }

    public void ChangeColorPants(int n)
    {
        pantsColor = n;
        // Example: 4 loads Texture/pants/pants_blue.
        string s = "pants" + colorNames[n];
        skedi.GetSkins().Pants.materials[0].mainTexture = Resources.Load<Texture>("Texture/pants/" + s);
    }

    public void ChangeTypeHeads(int n)
    {
        // Any head other than a cap, plain hair included, stores the type in knitType. For hair
        // the type does not change the built name.
        if (numCurrentTexHeads == 6 || numCurrentTexHeads == 7)
            capType = n;
        else
            knitType = n;

        replaceModelHeads(getNameModelHeads(numCurrentTexHeads, n));
    }

    public void ChangeTypeTops(int n)
    {
        // The type is stored as inner or outer by the current top's range, like ChangeColorTops.
        if (numCurrentTexTops >= 0 && numCurrentTexTops <= 6)
            innerType = n;
        else
            outerType = n;

        replaceModelTops(getNameModelTops(numCurrentTexTops, n));
    }

    public int GetMainColorHeads()
    {
        if (numCurrentTexHeads >= 6)
            return bousiColor;
        else
            return hairColor;
    }

    public int GetMainColorTops()
    {
        if (numCurrentTexTops >= 7)
            return outerColor;
        else
            return innerColor;
    }

    public int GetMainColorPants()
    {
        return pantsColor;
    }

    public int GetCurrentTypeHeads()
    {
        // Hair and hat have no type and report 0.
        if (numCurrentTexHeads == 6 || numCurrentTexHeads == 7)
            return capType;
        else if (numCurrentTexHeads == 8)
            return knitType;
        else
            return 0;
    }

    public int GetCurrentTypeTops()
    {
        if (numCurrentTexTops >= 7)
            return outerType;
        else
            return innerType;
    }

    public bool IsChangeFace()
    {
        // Returns true at the first value that differs from DB.instance.Textures. Headwear colour,
        // outer type and cap or knit type are compared only while that item is worn; pants, shoes,
        // deck and inner type are not compared.
        if ((int)DB.instance.Textures["Persons"] != skedi.numCurrentPerson)
            return true;
        if ((int)DB.instance.Textures["TexHeads"] != numCurrentTexHeads)
            return true;
        if ((int)DB.instance.Textures["TexTops"] != numCurrentTexTops)
            return true;
        if ((int)DB.instance.Textures["TexTopsInner"] != this.InnerTexture)
            return true;
        if ((int)DB.instance.Textures["ColorPerson"] != this.skedi.GetMainColorPersons())
            return true;

        if (numCurrentTexHeads > 5)
            if ((int)DB.instance.Textures["ColorBousi"] != this.bousiColor)
                return true;

        if ((int)DB.instance.Textures["ColorHair"] != this.hairColor)
            return true;

        if ((int)DB.instance.Textures["ColorOuter"] != this.outerColor)
            return true;

        if ((int)DB.instance.Textures["ColorInner"] != this.innerColor)
            return true;

        if (numCurrentTexTops > 6)
        {
            if ((int)DB.instance.Textures["TypeOuter"] != this.outerType)
                return true;
        }

        if (numCurrentTexHeads == 6 || numCurrentTexHeads == 7)
        {
            if ((int)DB.instance.Textures["TypeCap"] != this.capType)
                return true;
        }

        if (numCurrentTexHeads == 8)
        {
            if ((int)DB.instance.Textures["TypeKnit"] != this.knitType)
                return true;
        }

        return false;
    }

    public void ReserveTextures()
    {
        // The 17 values are passed by position only, so this order is the only thing tying each
        // one to its stored setting.
        int[] t = {skedi.numCurrentPerson, numCurrentTexHeads, numCurrentTexTops, InnerTexture, numCurrentTexPants, 
                numCurrentTexShoes, numCurrentTexDecks, skedi.GetMainColorPersons(), bousiColor, hairColor, outerColor, 
                innerColor, pantsColor, outerType, innerType, capType, knitType};
        DB.instance.SetTextures(t);
    }
}
