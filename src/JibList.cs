/*
 * Keeps the state of every placed piece, keyed by a deploy id: prefab id, transform values and up
 * to four material ids. AddJib and SetInfo push a before/after pair onto a history that Undo and
 * Redo walk with a cursor counted from the end, while ReserveAllJib rebuilds the list from the
 * scene without history. A height of -100 marks a piece as buried: new placements use it as their
 * before state and GetJibsCount skips it. Object names carry the deploy id in characters 0 to 2
 * and the prefab id in 4 to 6. FileJson saves the list as JSON.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class JibList : MonoBehaviour
{
    /// <summary>
    /// GetMaterial uses a material id as the index into this array and fills each texture lazily.
    /// </summary>
    [SerializeField]
    private Material[] JibMats;
    /// <summary>
    /// Prefabs for ids below 500, indexed directly by prefab id.
    /// </summary>
    [SerializeField]
    private GameObject[] JibObjectPrefabs;
    /// <summary>
    /// Prefabs for ids 500 and up, indexed by prefab id minus 500, so id 503 maps to element 3.
    /// </summary>
    [SerializeField]
    private GameObject[] JibSectionPrefabs;
    /// <summary>
    /// One entry per deploy id; AddJib and SetInfo swap in a new entry rather than editing the old
    /// one.
    /// </summary>
    List<Jib> Jibs = new List<Jib>();
    /// <summary>
    /// Scratch list that every FileJson call rebuilds.
    /// </summary>
    List<JJ> jjList = new List<JJ>();
    /// <summary>
    /// Next deploy id to hand out, kept above every deploy id that AddJib or ReserveAllJib has
    /// seen.
    /// </summary>
    int idDepInc = 0;
    /// <summary>
    /// Undo history, oldest first; each entry pairs a piece's state before and after one change.
    /// </summary>
    List<UnReAct> actions = new List<UnReAct>();
    /// <summary>
    /// Number of entries at the end of actions that are currently undone; 0 means there is nothing
    /// to redo.
    /// </summary>
    int cntUndo = 0;

    /// <summary>
    /// A new change first discards the undone tail, so redo is lost after any fresh edit. Example:
    /// with 5 actions and 2 undone, entries 3 and 4 are removed and the new one is appended,
    /// leaving 4 actions and the cursor at 0.
    /// </summary>
    void stackAction(Jib frm, Jib to)
    {
        if (cntUndo > 0)
        {
            int firstUndone = actions.Count - cntUndo;
            if (firstUndone >= 0)
            {
                actions.RemoveRange(firstUndone, cntUndo);
            }
            else
            {
                actions.Clear();
            }
            cntUndo = 0;
        }
        UnReAct tmpAct = new UnReAct();
        tmpAct.fromStatus = frm;
        tmpAct.toStatus = to;
        actions.Add(tmpAct);
    }
    public void ResetAction()
    {
        actions.Clear();
        cntUndo = 0;
    }
    public int GetActionCount()
    {
        return actions.Count;
    }
    /// <summary>
    /// Moves the cursor one step back and returns that entry's before state for the caller to
    /// apply. With 3 actions and none undone, the first call reads actions[2].fromStatus. Returns
    /// null once every entry is undone.
    /// </summary>
    public Jib Undo()
    {
        if (actions.Count - (cntUndo + 1) < 0) return null;
        cntUndo++;
        Jib res = actions[actions.Count - cntUndo].fromStatus;

        // If the undone change had buried the piece, its stored entry is lifted from -100 to 0 so
        // the list counts it as placed again.
        if (actions[actions.Count - (cntUndo)].toStatus.pos.y == -100)
        {
            if (Jibs.Where(j => j.idDeploy == res.idDeploy).FirstOrDefault().pos.y == -100)
            {
                Jibs.Where(j => j.idDeploy == res.idDeploy).FirstOrDefault().pos += new Vector3(0, 100, 0);
            }
        }

        return res;
    }
    public bool IsUndo()
    {
        return actions.Count - (cntUndo + 1) >= 0;
    }
    /// <summary>
    /// Mirror of Undo: it steps the cursor forward and returns the after state of the entry Undo
    /// last read. With 3 actions and 1 undone, it reads actions[2].toStatus and the cursor goes
    /// back to 0.
    /// </summary>
    public Jib Redo()
    {
        if (cntUndo == 0) return null;
        cntUndo--;
        Jib res = actions[actions.Count - (cntUndo + 1)].toStatus;

        // If that change started from the buried height, the stored entry is lifted from -100 so
        // it counts as placed again.
        if (actions[actions.Count - (cntUndo + 1)].fromStatus.pos.y == -100)
        {
            if (Jibs.Where(j => j.idDeploy == res.idDeploy).FirstOrDefault().pos.y == -100)
            {
                Jibs.Where(j => j.idDeploy == res.idDeploy).FirstOrDefault().pos += new Vector3(0, 100, 0);
            }
        }

        return res;
    }
    public bool IsRedo()
    {
        return cntUndo > 0;
    }
    /// <summary>
    /// Sorts up to two renderer material ids into four slots: bank (first material below 15), edge
    /// (second material below 15), rail (15 to 27) and container (above 27). Unfilled slots stay at
    /// -1. Example: ids 3 and 20 give {3, -1, 20, -1}.
    /// </summary>
    public int[] GetMatIdsByTra(Transform tra)
    {
        int[] res = new int[] { -1, -1, -1, -1 };
        Renderer ren = tra.GetComponent<Renderer>();
        // Without a Renderer, all four slots come back as -1.
        if (ren == null) return res;
        Material[] mats = ren.sharedMaterials;
        int idm1 = GetMatId(mats[0]);
        if (idm1 < 15)
        {
            res[0] = idm1;
        }
        else if (idm1 >= 15 && idm1 <= 27)
        {
            res[2] = idm1;
        }
        else if (idm1 > 27)
        {
            res[3] = idm1;
        }
        // A second material can overwrite a rail or container slot that the first material already
        // set.
        if (mats.Count() > 1)
        {
            int idm2 = GetMatId(mats[1]);
            if (idm2 < 15)
            {
                res[1] = idm2;
            }
            else if (idm2 >= 15 && idm2 <= 27)
            {
                res[2] = idm2;
            }
            else if (idm2 > 27)
            {
                res[3] = idm2;
            }
        }
        return res;
    }
    /// <summary>
    /// Records a newly placed piece and returns its deploy id. An idd of -1 takes the next counter
    /// value. An explicit idd is kept and pushes the counter past it, so idd 7 with the counter at
    /// 3 sets the counter to 8.
    /// </summary>
    public int AddJib(Transform jibtra, int idp, int idd = -1)
    {
        Jib tmpJib = new Jib();
        tmpJib.idPrefab = idp;
        if (idd == -1)
        {
            tmpJib.idDeploy = idDepInc;
            idDepInc++;
        }
        else
        {
            if (idDepInc <= idd) idDepInc = idd + 1;
            tmpJib.idDeploy = idd;
        }
        tmpJib.pos = jibtra.position;
        tmpJib.rot = jibtra.eulerAngles;
        tmpJib.sca = jibtra.localScale;
        // Prefab ids below 500 carry their materials on their own renderer; section prefabs (500
        // and up) carry them on their children.
        if (idp < 500)
        {
            int[] res = GetMatIdsByTra(jibtra);
            // Only ids above 0 are copied, so a slot of -1 or 0 leaves that field as it was.
            if (res[0] > 0)
            {
                tmpJib.idMatBank = res[0];
            }
            if (res[1] > 0)
            {
                tmpJib.idMatEdge = res[1];
            }
            if (res[2] > 0)
            {
                tmpJib.idMatRail = res[2];
            }
            if (res[3] > 0)
            {
                tmpJib.idMatContainer = res[3];
            }
        }
        else
        {
            string _nam = string.Empty;
            // A child is read only when characters 4 to 6 of its name differ from the previous
            // child's, so a run of same-code children is read once. Later reads overwrite earlier
            // positive ids.
            for (int q = 0; q < jibtra.childCount; q++)
            {
                Transform ctr = jibtra.GetChild(q);
                if (_nam != ctr.name.Substring(4, 3))
                {
                    _nam = ctr.name.Substring(4, 3);
                    int[] res = GetMatIdsByTra(ctr);
                    if (res[0] > 0)
                    {
                        tmpJib.idMatBank = res[0];
                    }
                    if (res[1] > 0)
                    {
                        tmpJib.idMatEdge = res[1];
                    }
                    if (res[2] > 0)
                    {
                        tmpJib.idMatRail = res[2];
                    }
                    if (res[3] > 0)
                    {
                        tmpJib.idMatContainer = res[3];
                    }
                }
            }
        }

        // Removes any stored entry with the requested deploy id, so re-adding a piece replaces it
        // instead of duplicating it.
        Jib tmpJibExist = Jibs.Where(j => j.idDeploy == idd).FirstOrDefault();
        if (tmpJibExist != null)
        {
            Jibs.Remove(tmpJibExist);
        }

        Jibs.Add(tmpJib);

        // The before state is the same piece at height -100, so undoing a placement yields a
        // buried copy.
        Jib fromJ = new Jib();
        fromJ.idPrefab = tmpJib.idPrefab;
        fromJ.idDeploy = tmpJib.idDeploy;
        fromJ.pos = new Vector3(tmpJib.pos.x, -100, tmpJib.pos.z);
        fromJ.rot = tmpJib.rot;
        fromJ.sca = tmpJib.sca;
        fromJ.idMatBank = tmpJib.idMatBank;
        fromJ.idMatEdge = tmpJib.idMatEdge;
        fromJ.idMatRail = tmpJib.idMatRail;
        fromJ.idMatContainer = tmpJib.idMatContainer;

        stackAction(fromJ, tmpJib);

        return tmpJib.idDeploy;
    }
    /// <summary>
    /// Finds the stored entry by the deploy id in the first three characters of the object's name,
    /// rebuilds its state from the transform and materials, and records a step only if something
    /// changed.
    /// </summary>
    public void SetInfo(Transform jibtra)
    {
        Jib fromJ = Jibs.Where(j => j.idDeploy == int.Parse(jibtra.name.Substring(0, 3))).FirstOrDefault();
        // A separate copy is needed because fromJ itself is removed from the list below.
        Jib fromJib = new Jib();
        fromJib.idDeploy = fromJ.idDeploy;
        fromJib.idPrefab = fromJ.idPrefab;
        fromJib.pos = fromJ.pos;
        fromJib.rot = fromJ.rot;
        fromJib.sca = fromJ.sca;
        fromJib.idMatBank = fromJ.idMatBank;
        fromJib.idMatEdge = fromJ.idMatEdge;
        fromJib.idMatRail = fromJ.idMatRail;
        fromJib.idMatContainer = fromJ.idMatContainer;

        Jib toJ = new Jib();
        toJ.idDeploy = fromJ.idDeploy;
        toJ.idPrefab = fromJ.idPrefab;
        toJ.pos = jibtra.position;
        toJ.rot = jibtra.eulerAngles;
        toJ.sca = jibtra.localScale;
        if (toJ.idPrefab < 500)
        {
            int[] res = GetMatIdsByTra(jibtra);
            if (res[0] > 0)
            {
                toJ.idMatBank = res[0];
            }
            if (res[1] > 0)
            {
                toJ.idMatEdge = res[1];
            }
            if (res[2] > 0)
            {
                toJ.idMatRail = res[2];
            }
            if (res[3] > 0)
            {
                toJ.idMatContainer = res[3];
            }
        }
        else
        {
            string _nam = string.Empty;
            for (int q = 0; q < jibtra.childCount; q++)
            {
                Transform ctr = jibtra.GetChild(q);
                if (_nam != ctr.name.Substring(4, 3))
                {
                    _nam = ctr.name.Substring(4, 3);
                    int[] res = GetMatIdsByTra(ctr);
                    if (res[0] > 0)
                    {
                        toJ.idMatBank = res[0];
                    }
                    if (res[1] > 0)
                    {
                        toJ.idMatEdge = res[1];
                    }
                    if (res[2] > 0)
                    {
                        toJ.idMatRail = res[2];
                    }
                    if (res[3] > 0)
                    {
                        toJ.idMatContainer = res[3];
                    }
                }
            }
        }
        // With no difference, neither the history nor the list is touched.
        if (fromJib.pos != toJ.pos || fromJib.rot != toJ.rot || fromJib.sca != toJ.sca ||
            fromJib.idMatBank != toJ.idMatBank || fromJib.idMatEdge != toJ.idMatEdge ||
            fromJib.idMatRail != toJ.idMatRail || fromJib.idMatContainer != toJ.idMatContainer)
        {
            stackAction(fromJib, toJ.Copy());    // Undo lifts the list's entry; the history keeps its own
            Jibs.Remove(fromJ);
            Jibs.Add(toJ);
        }
    }
    public GameObject GetPrefab(int id)
    {
        if (id < 500)
        {
            return JibObjectPrefabs[id];
        }
        else
        {
            return JibSectionPrefabs[id - 500];
        }
    }
    /// <summary>
    /// Returns null for -1. Otherwise, on first use, it loads the texture from Resources at
    /// Texture/jib/ plus the material name with backspace characters removed, and keeps it on the
    /// material so later calls skip the load.
    /// </summary>
    public Material GetMaterial(int id)
    {
        if (id == -1) return null;
        if (JibMats[id].mainTexture == null)
        {
            string texName = JibMats[id].name.Replace("\b", string.Empty);
            JibMats[id].mainTexture = Resources.Load<Texture>("Texture/jib/" + texName);
        }
        return JibMats[id];
    }
    /// <summary>
    /// Drops every loaded texture reference, so GetMaterial loads each one again on its next use.
    /// </summary>
    public void ClearAllMatTex()
    {
        for (int j = 0; j < JibMats.Length; j++)
        {
            if (JibMats[j].mainTexture != null)
            {
                JibMats[j].mainTexture = null;
            }
        }
    }
    public int GetMatId(Material mat)
    {
        for (int i = 0; i < JibMats.Length; i++)
        {
            if (mat != null && JibMats[i].name == mat.name) return i;
        }
        return -1;
    }
    public int GetJibsCount()
    {
        // The -100 test excludes buried pieces from the count.
        return Jibs.Where(j => j.pos.y > -100).Count();
    }
    /// <summary>
    /// Returns the lowest deploy id among buried pieces of this prefab, or -1 when there are none.
    /// </summary>
    public int IsExistJibUnder(int idp)
    {
        Jib tmpJib = Jibs.Where(j => j.idPrefab == idp && j.pos.y == -100).OrderBy(j => j.idDeploy).FirstOrDefault();
        if (tmpJib == null) return -1;
        return tmpJib.idDeploy;
    }

    /// <summary>
    /// Renames every object tagged Jib to a zero-padded running index, an underscore and the first
    /// three characters of its old name. Index 7 becomes 007 and 42 becomes 042, which matches the
    /// three-character slices read elsewhere. The numbering follows the order
    /// FindGameObjectsWithTag returns.
    /// </summary>
    public void RenameAllJib()
    {
        GameObject[] goJs = GameObject.FindGameObjectsWithTag("Jib");
        int tmpNum = 0;
        string tmpNam = string.Empty;
        foreach (GameObject go in goJs)
        {
            string checkIdP = go.name.Substring(0, 3);
            tmpNam = tmpNum.ToString();
            if (tmpNum < 10)
            {
                tmpNam = "00" + tmpNam;
            }
            else if (tmpNum >= 10 && tmpNum < 100)
            {
                tmpNam = "0" + tmpNam;
            }
            go.name = tmpNam + "_" + checkIdP;
            tmpNum++;
        }
    }
    /// <summary>
    /// Rebuilds the list from scene objects tagged Jib, parsing both ids from their names and
    /// reading materials as AddJib does. It pushes no history entries.
    /// </summary>
    public void ReserveAllJib(int uid = 0)
    {
        Jibs = new List<Jib>();
        GameObject[] goJs = GameObject.FindGameObjectsWithTag("Jib");

        foreach (GameObject go in goJs)
        {
            Jib tmpJib = new Jib();
            tmpJib.idPrefab = int.Parse(go.name.Substring(4, 3));
            tmpJib.idDeploy = int.Parse(go.name.Substring(0, 3));
            tmpJib.pos = go.transform.position;
            tmpJib.rot = go.transform.eulerAngles;
            tmpJib.sca = go.transform.localScale;
            if (tmpJib.idPrefab < 500)
            {

                int[] res = GetMatIdsByTra(go.transform);
                if (res[0] > 0)
                {
                    tmpJib.idMatBank = res[0];
                }
                if (res[1] > 0)
                {
                    tmpJib.idMatEdge = res[1];
                }
                if (res[2] > 0)
                {
                    tmpJib.idMatRail = res[2];
                }
                if (res[3] > 0)
                {
                    tmpJib.idMatContainer = res[3];
                }
            }
            else
            {
                string _nam = string.Empty;
                for (int q = 0; q < go.transform.childCount; q++)
                {
                    Transform ctr = go.transform.GetChild(q);
                    if (_nam != ctr.name.Substring(4, 3))
                    {
                        _nam = ctr.name.Substring(4, 3);
                        int[] res = GetMatIdsByTra(ctr);
                        if (res[0] > 0)
                        {
                            tmpJib.idMatBank = res[0];
                        }
                        if (res[1] > 0)
                        {
                            tmpJib.idMatEdge = res[1];
                        }
                        if (res[2] > 0)
                        {
                            tmpJib.idMatRail = res[2];
                        }
                        if (res[3] > 0)
                        {
                            tmpJib.idMatContainer = res[3];
                        }
                    }
                }
            }
            Jibs.Add(tmpJib);
            //地下に埋まってる
            if (tmpJib.pos.y == -100)
            {
                go.SetActive(false);
            }
            // Keeps the counter above the largest deploy id found, so ids 0, 4 and 9 leave it at
            // 10.
            if (tmpJib.idDeploy >= idDepInc)
            {
                idDepInc = tmpJib.idDeploy + 1;
            }
        }
    }

    /// <summary>
    /// Serializes every stored piece, buried ones included, writes the JSON to the path
    /// GetParkJsonPath returns, and also stores the string in JsonParkMy.
    /// </summary>
    public void FileJson()
    {
        JibListForJson jfj = new JibListForJson();
        jjList = new List<JJ>();

        // The ground texture name holds a two-digit number at characters 6 and 7, which is saved
        // as idmg.
        string mtlname = GameObject.Find("ground").GetComponent<MeshRenderer>().material.mainTexture.name;
        int idmg = int.Parse(mtlname.Substring(6, 2));
        jfj.idmg = idmg;

        foreach (Jib j in Jibs)
        {
            JJ tmpJJ = new JJ();
            tmpJJ.a = j.idPrefab;
            tmpJJ.b = j.idDeploy;
            // Vectors are stored as comma-joined strings that strToVec splits back into three
            // floats.
            tmpJJ.c = vecToStr(j.pos);
            tmpJJ.d = vecToStr(j.rot);
            tmpJJ.e = vecToStr(j.sca);
            tmpJJ.f = j.idMatBank;
            tmpJJ.g = j.idMatEdge;
            tmpJJ.h = j.idMatRail;
            tmpJJ.i = j.idMatContainer;
            jjList.Add(tmpJJ);
        }
        jfj.parkInfo = jjList;


        string tmpJson = JsonUtility.ToJson(jfj);

        File.WriteAllText(DB.instance.GetParkJsonPath(), tmpJson);

        DB.instance.dbJib.JsonParkMy = tmpJson;
    }

    string vecToStr(Vector3 value)
    {
        CultureInfo inv = CultureInfo.InvariantCulture;
        return value.x.ToString(inv) + "," + value.y.ToString(inv) + "," + value.z.ToString(inv);
    }

    /// <summary>
    /// Expects the three comma-separated numbers that vecToStr writes; fewer parts throw when
    /// indexed.
    /// </summary>
    public Vector3 strToVec(string str)
    {
        string[] values = str.Split(new[] { ',' });
        CultureInfo inv = CultureInfo.InvariantCulture;
        return new Vector3(float.Parse(values[0], inv), float.Parse(values[1], inv), float.Parse(values[2], inv));
    }
}

/// <summary>
/// Marked Serializable so JsonUtility writes its public fields: the ground number idmg and the
/// piece list.
/// </summary>
[System.Serializable]
public class JibListForJson
{
    public int idmg;
    public List<JJ> parkInfo;
}
