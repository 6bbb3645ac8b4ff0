/*
 * Drives a bot skater by picking a rail or ramp from the scene and turning it into steering input
 * (VecPush) and ollie button presses on the attached Skater. Init must run first: it caches the
 * Skater, builds the jib list, picks a first target and installs the landing callback. Each
 * ToFixedUpdate call then refreshes the cached pose and handles pause, stuck recovery, grinding,
 * obstacle raycasts and the lip jump trigger. It finally hands off to one of three approach
 * routines chosen by the targetType string. GetTarget, GetTargetAir and setGrindPosition write
 * targetJib, jibFor, randPosHoriz, grindEndPos and targetLipPos, which the per-step code reads, so
 * these must be rewritten together whenever the target changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SkaterAI : MonoBehaviour {

    public Skater skater;
    public BotInfo botInfo;
    /// <summary>
    /// Cached skater position, refreshed in Init and at the start of every unpaused ToFixedUpdate;
    /// all target and distance math reads this rather than the live transform.
    /// </summary>
    private Vector3 traPos;
    /// <summary>
    /// Skater forward with y zeroed but not renormalised; only its direction matters because it
    /// feeds Vector3.Angle, Cross signs and ray directions.
    /// </summary>
    private Vector3 traFor;

    /// <summary>
    /// Current target; GetTargetAir skips it so a rail just ground is not picked again, and raycast
    /// hits on it are ignored.
    /// </summary>
    private Transform targetJib;
    /// <summary>
    /// Filled by setJibs; rail entries are the "col" children (name prefix "col"), everything else
    /// is treated as a ramp-style air target.
    /// </summary>
    private List<Transform> jibs = new List<Transform>();
    private Vector3 targetJibPosition;
    private string nameIsRail;
    /// <summary>
    /// Holds "GRIND", "AIR", "NOJIB", "WALL", "DANSA", or empty after GetTargetAir finds no rail;
    /// an empty value runs none of the approach routines at the end of ToFixedUpdate.
    /// </summary>
    public string targetType;
    /// <summary>
    /// Type to restore when the "DANSA" step finishes.
    /// </summary>
    private string preType;

    private Vector3 targetPos;
    private Vector3 targetVec;
    private Vector3 targetLipPos;
    /// <summary>
    /// Sentinel meaning "no point"; randPosHoriz equal to it stops the midair steering in the OLLIE
    /// branch.
    /// </summary>
    private Vector3 noPos = new Vector3(0, 0, 0);

    private Vector3 tempToPos;
    private Vector3 tempToVec;
    /// <summary>
    /// Grind start point on the ground plane (y is 0); the approach steers toward it.
    /// </summary>
    private Vector3 randPosHoriz;
    /// <summary>
    /// Point 0.5 short of the rail's far end at rail height; reaching within 1 of it ends the
    /// grind.
    /// </summary>
    private Vector3 grindEndPos;
    private Vector3 jibFor;
    private Vector3 initPos;
    /// <summary>
    /// Side offset used by the ramp approach; recomputed per air target as 5 + (localScale.x - 1).
    /// </summary>
    private float radius = 5f;
    private float jfo;
    private float oh = 1.75f;
    /// <summary>
    /// Height of the target rail; used in the landing distance check and in the lip distance
    /// scaling.
    /// </summary>
    private float targetRh = 1.5f;
    private float railLenHalf = 2f;
    private float radian;
    private float degree;
    private float tan;
    private Vector3 axis;
    private float angle;
    private float radJibfToAi;
    private float cosJibfToAi;
    private float sinJibfToAi;
    /// <summary>
    /// Fixed steps spent slow away from initPos; at 120 the skater is respawned.
    /// </summary>
    private int cntStopping;
    /// <summary>
    /// Consecutive steps in CROUCH; at exactly 300 the ollie is released once.
    /// </summary>
    private int cntCrouch;
    /// <summary>
    /// Set when GetTarget picks the rail already targeted; makes updateRailApproach loop around
    /// before lining up again.
    /// </summary>
    private bool flgResetApproach;

    public bool activeCubeDebug;
    public Transform cubeRed;
    public Transform cubeWhite;
    public Transform cubeBlue;
    public Transform cubeOrange;
    private bool onPause;
    private bool onVelStop;

    private Vector3 randAxis;
    private Vector3 toRandVec;
    private Vector3 gtrv;

    private Vector3 dirRay;
    [SerializeField]
    private bool isHitSearch;
    [SerializeField]
    private float disOver;
    [SerializeField]
    private float disMiddle;
    [SerializeField]
    private float disUnder;
    [SerializeField]
    private string nameOver;
    [SerializeField]
    private string nameMiddle;
    [SerializeField]
    private string nameUnder;
    private RaycastHit hitSearch;
    private RaycastHit hitUnder;
    private RaycastHit hitMiddle;
    private RaycastHit hitOver;
    private RaycastHit hitR;
    private RaycastHit hitL;
    private RaycastHit hitDansa;
    private RaycastHit hitC;
    private RaycastHit hitHigh;
    private bool rayOver;
    private bool rayMiddle;
    private bool rayUnder;
    
    /// <summary>
    /// Order matters: traPos and traFor must be set and jibs filled before GetTarget, which reads
    /// all three.
    /// </summary>
    public void Init()
    {
        skater = GetComponent<Skater>();

        traPos = skater.Tra.position;
        traFor = new Vector3(skater.Tra.forward.x,0,skater.Tra.forward.z);
        setJibs();
        GetTarget();

        // Landing callback run by the Skater. When the skater is more than 2 from the grind start
        // (raised to rail height) or the target is a ramp, a roll angle between 60 and 120 or 240
        // and 300 degrees (lying on its side) triggers an ollie tap, otherwise a new target is
        // chosen. Landing within 2 of the grind start keeps the current rail target.
        skater.ActRanding = () =>
        {
            // Example: randPosHoriz (10,0,4) and targetRh 1.5 compare traPos against (10,1.5,4).
            if(Vector3.Distance(traPos ,new Vector3(randPosHoriz.x,targetRh,randPosHoriz.z)) > 2 || targetType == "AIR")
            {
                if (skater.Tra.eulerAngles.z > 60
                && skater.Tra.eulerAngles.z < 120 ||
                skater.Tra.eulerAngles.z > 240
                && skater.Tra.eulerAngles.z < 300)
                {
                    skater.OllieBtnDown();
                    // The release is looked up by method name, so renaming ollieWall breaks this
                    // silently.
                    Invoke("ollieWall", 0.3f);
                }
                else
                {
                    GetTarget();
                }
            }
        };
        initPos = traPos;
    }

    /// <summary>
    /// Two exact wear strings select fixed presets 5 and 6; any other string is turned into a
    /// texture set through DB. The skater is then re-registered and forced to IDLE.
    /// </summary>
    public void SetAvatar(string wear)
    {
        if (wear == "0,2,1,1,2,0,0,2,2,1,0,0,4,0,0,0,0")
        {
            skater.skedi.ChangePersons(5, "keep");
        }
        else if (wear == "1,4,1,1,1,0,0,2,2,1,0,0,4,0,0,0,0")
        {
            skater.skedi.ChangePersons(6, "keep");
        }
        else
        {
            skater.skedi.SetAllTex(DB.instance.GetHashByStrWear(wear));
        }
        skater.SetReceiver();
        skater.skst.ToState(SkaterState.State.IDLE, true);
    }

    /// <summary>
    /// One uniform draw picks the body: 0.1 each for presets 2, 3, 4 (with a colour 0 to 4), 5 and
    /// 6, and 0.25 each for presets 0 and 1, which also get random parts. Multiplying by 4.999 and
    /// flooring keeps the result in 0 to 4 even when Random.value returns 1.
    /// </summary>
    public void SetAvatarRandom()
    {
        float test = UnityEngine.Random.value;
        if(test < 0.1f)
        {
            skater.skedi.ChangePersons(2, "keep");
            skater.skedi.ChangeColorPersons(Mathf.FloorToInt(UnityEngine.Random.value * 4.999f));
        }
        else if(test >= 0.1f && test < 0.2f)
        {
            skater.skedi.ChangePersons(3, "keep");
            skater.skedi.ChangeColorPersons(Mathf.FloorToInt(UnityEngine.Random.value * 4.999f));
        }
        else if (test >= 0.2f && test < 0.3f)
        {
            skater.skedi.ChangePersons(4, "keep");
            skater.skedi.ChangeColorPersons(Mathf.FloorToInt(UnityEngine.Random.value * 4.999f));
        }
        else if (test >= 0.3f && test < 0.4f)
        {
            skater.skedi.ChangePersons(5, "keep");
        }
        else if (test >= 0.4f && test < 0.5f)
        {
            skater.skedi.ChangePersons(6, "keep");
        }
        else if (test >= 0.5f && test < 0.75f)
        {
            skater.skedi.ChangePersons(0, "keep");
            if (UnityEngine.Random.value > 0.8f)
            {
                // 20% chance of a colour in 1 to 9; otherwise the preset colour stays.
                skater.skedi.ChangeColorPersons(Mathf.FloorToInt(UnityEngine.Random.value * 8.999f)+1);
            }
            skater.skedi.ChangeHeads(Mathf.FloorToInt(UnityEngine.Random.value * 9.999f));
            skater.skedi.ChangeColorHeads(Mathf.FloorToInt(UnityEngine.Random.value * 9.999f));
            skater.skedi.ChangeTops(Mathf.FloorToInt(UnityEngine.Random.value * 9.999f));
            skater.skedi.ChangeColorTops(Mathf.FloorToInt(UnityEngine.Random.value * 9.999f));
            skater.skedi.ChangePants(Mathf.FloorToInt(UnityEngine.Random.value * 3.999f));
        }
        else if(test >= 0.75f)
        {
            skater.skedi.ChangePersons(1, "keep");
            if (UnityEngine.Random.value > 0.8f)
            {
                skater.skedi.ChangeColorPersons(Mathf.FloorToInt(UnityEngine.Random.value * 8.999f) + 1);
            }
            skater.skedi.ChangeHeads(Mathf.FloorToInt(UnityEngine.Random.value * 9.999f));
            skater.skedi.ChangeColorHeads(Mathf.FloorToInt(UnityEngine.Random.value * 9.999f));
            skater.skedi.ChangeTops(Mathf.FloorToInt(UnityEngine.Random.value * 9.999f));
            skater.skedi.ChangeColorTops(Mathf.FloorToInt(UnityEngine.Random.value * 9.999f));
            skater.skedi.ChangePants(Mathf.FloorToInt(UnityEngine.Random.value * 3.999f));
        }

        // Must follow the part changes so the body is built from the chosen parts.
        skater.skedi.DesideBody();

        skater.SetReceiver();
        skater.skst.ToState(SkaterState.State.IDLE, true);
    }

    /// <summary>
    /// Respawns at a random DB position with zero velocity; the target is not changed here.
    /// </summary>
    void toInitPos()
    {
        traPos = DB.instance.GetRandomPosition();
        skater.Tra.position = traPos;
        skater.Rigi.velocity = Vector3.zero;
    }

    /// <summary>
    /// While paused, ToFixedUpdate does nothing except, when isVeloStop is true, keep clearing
    /// horizontal velocity.
    /// </summary>
    public void ToPause(bool isVeloStop = true)
    {
        onPause = true;
        skater.skst.ToState(SkaterState.State.IDLE, true);
        skater.Rigi.angularVelocity = Vector3.zero;
        skater.VecPush = Vector2.zero;
        onVelStop = isVeloStop;
        if (isVeloStop) skater.Rigi.velocity = Vector3.zero;
    }

    /// <summary>
    /// Resuming always respawns; the previous target stays set.
    /// </summary>
    public void EndPause()
    {
        onPause = false;
        onVelStop = false;
        toInitPos();
    }
    public void ToState(SkaterState.State state)
    {
        skater.skst.ToState(state, false);
    }

    void ollieWall()
    {
        skater.OllieBtnUp();
    }

    /// <summary>
    /// Collects Jib and JibChild tagged objects and keeps only level ones of known kinds.
    /// Characters 4 to 6 of each name form a three-digit code: some codes contribute a "col" child,
    /// some contribute two children "col" and "col (1)", and some are added as themselves. Listed
    /// skip codes and unlisted codes are dropped.
    /// </summary>
    void setJibs()
    {
        GameObject[] jib = GameObject.FindGameObjectsWithTag("Jib");//ジブを検索
        GameObject[] jibChild = GameObject.FindGameObjectsWithTag("JibChild");
        var jibs001 = new GameObject[jib.Length + jibChild.Length];
        jib.CopyTo(jibs001, 0);
        jibChild.CopyTo(jibs001, jib.Length);

        jibs = new List<Transform>();
        string nameJib = string.Empty;
        {
            for (int i = 0; i < jibs001.Length; i++)
            {
                // Substring(4, 3) throws for names shorter than seven characters.
                nameJib = jibs001[i].name.Substring(4, 3);
                if ((nameJib == "025"
                    || nameJib == "026"
                    || nameJib == "027"
                    || nameJib == "028"
                    || nameJib == "029"
                    || nameJib == "035"
                    || nameJib == "036"
                    || nameJib == "037"
                    || nameJib == "038"
                    || nameJib == "039"
                    || nameJib == "040"))
                {
                    // Both the object and its parent must have an x rotation of exactly 0 (level),
                    // otherwise the rail is not added.
                    if (jibs001[i].transform.parent.eulerAngles.x == 0)
                        if (jibs001[i].transform.eulerAngles.x == 0)
                        {
                            jibs.Add(jibs001[i].transform.Find("col"));
                        }
                }
                else if (
                    (nameJib == "042"
                    || nameJib == "043"
                    || nameJib == "044"
                    ))
                {
                    continue;
                }
                //ハンドレール
                else if ((nameJib == "020"
                    || nameJib == "021"
                    || nameJib == "022"
                    || nameJib == "023"
                    || nameJib == "024"
                    ))
                {
                    if (jibs001[i].transform.parent.eulerAngles.x == 0)
                        if (jibs001[i].transform.eulerAngles.x == 0)
                        {
                            jibs.Add(jibs001[i].transform.Find("col"));
                            jibs.Add(jibs001[i].transform.Find("col (1)"));
                        }
                }
                //ヒップ
                else if (
                    (nameJib == "019"
                    || nameJib == "030"
                    || nameJib == "031"
                    || nameJib == "032"
                    || nameJib == "033"
                    || nameJib == "034"
                    || nameJib == "056"
                    || nameJib == "057"
                    || nameJib == "059"
                    ))
                {
                    continue;
                }
                else if ((nameJib == "005"
                    || nameJib == "008"
                    || nameJib == "009"
                    || nameJib == "010"
                    || nameJib == "017"))
                {
                    // Added whole, without the "col" prefix, so GetTarget treats these as air
                    // targets.
                    jibs.Add(jibs001[i].transform);
                }
            }
        }
    }

    /// <summary>
    /// Picks the next rail while airborne or leaving a grind. It returns early when rising almost
    /// straight up (velocity direction y over 0.9), leaving the target unchanged. Otherwise it
    /// clears the target points and targetType; if no rail qualifies they stay cleared until a
    /// later GetTarget call.
    /// </summary>
    public void GetTargetAir()
    {
        if (jibs.Count == 0)
        {
            targetType = "NOJIB";
            return;
        }
        if (skater.Rigi.velocity.normalized.y > 0.9f)
        {
            return;
        }
        Transform ptargetJib = null;
        randPosHoriz = noPos;
        grindEndPos = noPos;
        targetLipPos = noPos;
        targetType = string.Empty;
        for (int i = 0; i < jibs.Count; i++)
        {
            if (jibs[i] != targetJib)
            {
                if (jibs[i].name.Substring(0, 3) == "col")
                {

                    railLenHalf = jibs[i].localScale.z / 2;
                    // jibFor is set to the rail axis pointing away from the skater, so position -
                    // jibFor * railLenHalf is the near end.
                    if (Vector3.Distance(traPos, jibs[i].position + jibs[i].forward) > Vector3.Distance(traPos, jibs[i].position - jibs[i].forward))
                    {
                        jibFor = jibs[i].forward;
                    }
                    else
                    {
                        jibFor = -jibs[i].forward;
                    }
                    Vector3 toJibVec = (jibs[i].position - jibFor * railLenHalf) - traPos;
                    toJibVec = new Vector3(toJibVec.x, 0, toJibVec.z);
                    float toTarY = jibs[i].position.y - traPos.y;
                    // Rail centre must be within 2.5 above or below the skater.
                    if (toTarY <= 2.5f && toTarY >= -2.5f)
                    {
                        // Reach shrinks with height: at horizontal speed 6 and a rail 0.5 above,
                        // the near end must be closer than 6*1.8 - 1 = 9.8.
                        if (toJibVec.magnitude < (skater.GetHorizVelocity().magnitude * 1.8f - toTarY * 2))
                        {
                            float angle = Vector3.Angle(traFor, toJibVec);
                            float angleFromJibfor = Vector3.Angle(jibFor, toJibVec);
                            // First rail in list order that is within 20 degrees of the heading
                            // and 15 degrees of the rail axis wins, not the nearest.
                            if (angle < 20 && angleFromJibfor < 15)
                            {
                                ptargetJib = jibs[i];
                                break;
                            }
                        }

                    }
                }
            }
        }
        if (ptargetJib == null)
        {
            return;
        }
        targetJib = ptargetJib;
        targetJibPosition = targetJib.position;
        targetRh = targetJibPosition.y;
        targetType = "GRIND";
        // Air variant places the grind start from the current speed instead of the rail end.
        setGrindPosition(true);
        if (activeCubeDebug) cubeWhite.position = randPosHoriz;

    }

    /// <summary>
    /// Scores every reachable jib and chooses one as a grind or air target, or sets "NOJIB" when
    /// none is low enough. Candidates are sorted by how much the heading angle exceeds the
    /// rail-alignment angle, trimmed, then re-sorted by distance.
    /// </summary>
    void GetTarget()
    {
        if (jibs.Count == 0)
        {
            targetType = "NOJIB";
            return;
        }
        List<Dictionary<string, float>> angles = new List<Dictionary<string, float>>();
        for (int i = 0; i < jibs.Count; i++)
        {
            Vector3 toJibVec;
            if (jibs[i].name.Substring(0, 3) == "col")
            {
                // Rails more than 1.7 above the skater are skipped; the vector targets the rail's
                // near end and keeps its vertical part.
                if (jibs[i].position.y <= traPos.y + 1.7f)
                {
                    railLenHalf = jibs[i].localScale.z / 2f;
                    if (Vector3.Distance(traPos, jibs[i].position + jibs[i].forward) > Vector3.Distance(traPos, jibs[i].position - jibs[i].forward))
                    {
                        jibFor = jibs[i].forward;
                    }
                    else
                    {
                        jibFor = -jibs[i].forward;
                    }
                    toJibVec = (jibs[i].position - jibFor * railLenHalf) - traPos;
                }
                else
                {
                    continue;
                }
            }
            else
            {
                // Air targets more than 1 above are skipped; the vector targets the object centre.
                if (jibs[i].position.y <= traPos.y + 1)
                {
                    jibFor = jibs[i].forward;
                    toJibVec = jibs[i].position - traPos;
                }
                else
                {
                    continue;
                }
            }
            float angle = Vector3.Angle(traFor, toJibVec);
            float angleFromJibfor = Vector3.Angle(jibFor, toJibVec);
            // Below speed 1 the heading is ignored: angle equals angleFromJibfor so every dif is 0
            // and the first sort keeps list order.
            if (skater.Rigi.velocity.magnitude < 1)
            {
                angle = angleFromJibfor;
            }
            float dif = angle - angleFromJibfor;
            angles.Add(
                new Dictionary<string, float>() { 
                    { "index", i },
                    { "angle",  dif},
                    { "distance",  (toJibVec.magnitude)},
                    { "angleIsFront",  (angleFromJibfor)}
                }
            );
        }

        if (angles.Count == 0)
        {
            targetType = "NOJIB";
            return;
        }
        // OrderBy is stable, so equal scores keep jib list order.
        angles = angles.OrderBy(h => Mathf.Abs(h["angle"])).ToList();
        List<Dictionary<string, float>> cands = new List<Dictionary<string, float>>();
        float maxDis = 0;
        // Takes candidates in score order until at least 11 are taken and the farthest so far is
        // at least 10; with fewer or only near candidates, all are kept.
        for (int i = 0; i < angles.Count; i++)
        {
            cands.Add(angles[i]);
            if (angles[i]["distance"] > maxDis)
            {
                maxDis = angles[i]["distance"];
            }
            if(i >= 10 && maxDis >= 10)
            {
                break;
            }
        }
        // Nearest candidate farther than 5 with an alignment angle under 80 is chosen; otherwise
        // the last (farthest) one, so chosenJib is always replaced.
        angles = cands.OrderBy(h => h["distance"]).ToList();
        Transform chosenJib = jibs[0];
        for (int i = 0; i < angles.Count; i++)
        {
            if (
                (angles[i]["distance"] > 5 && angles[i]["angleIsFront"] < 80)
                || i == angles.Count -1)
            {
                chosenJib = jibs[(int)angles[i]["index"]];
                break;
            }
        }
        jibFor = chosenJib.forward;
       

            string nameJib = chosenJib.name.Substring(0, 3);
        if (activeCubeDebug) cubeOrange.position = chosenJib.position;
        if (nameJib == "col")
        {
            // Re-picking the current rail starts the loop-around approach.
            if (chosenJib == targetJib)
            {
                flgResetApproach = true;
            }
            targetJib = chosenJib;
            targetJibPosition = targetJib.position;
            targetRh = targetJibPosition.y;
            // Flips jibFor to point away from the skater, matching the near-end convention used by
            // setGrindPosition.
            if (Vector3.Distance(traPos, targetJibPosition + targetJib.forward) < Vector3.Distance(traPos, targetJibPosition - targetJib.forward))
            {
                jibFor = -targetJib.forward;
            }
            railLenHalf = targetJib.localScale.z / 2;
            targetType = "GRIND";
            setGrindPosition();

            tempToVec = randPosHoriz - traPos;
            angle = Vector3.Angle(traFor, tempToVec);
        }
        else//エアーの目標
        {
            targetJib = chosenJib;
            // Wide objects are aimed off centre: localScale.x 5 moves the point 0.2*5 = 1 along
            // the object's right.
            if (targetJib.localScale.x > 2)
            {
                targetJibPosition = targetJib.position + targetJib.right * 0.2f * targetJib.localScale.x;
            }
            else
            {
                targetJibPosition = targetJib.position;
            }
            targetType = "AIR";
            // Clearing these stops midair steering toward a stale grind start.
            randPosHoriz = noPos;
            grindEndPos = noPos;

            // Each code group sets its own lip height and forward offset; other codes keep the
            // defaults 1.5 and 2.
            string nameEachJib = chosenJib.name.Substring(4, 3);
            float heightLip = 1.5f;
            jfo = 2f;
            if (nameEachJib == "012" || nameEachJib == "013" || nameEachJib == "014")//quarter
            {
                heightLip = 2.5f;//場所に依存
                jfo = 0.5f;
            }
            else if (nameEachJib == "008")//half
            {
                heightLip = 1.5f;
                jfo = 1.5f;
            }
            else if (nameEachJib == "009" || nameEachJib == "010" || nameEachJib == "011")//small/large
            {
                heightLip = 2f;//場所に依存
                jfo = 1.5f;
            }
            radius = 5 + (chosenJib.localScale.x - 1);

            // Example: jfo 1.5, scale (1,1,2), heightLip 2 gives centre + jibFor*3 + up*2. Here
            // jibFor is the object's own forward, not flipped.
            targetLipPos = targetJibPosition + jibFor * jfo * targetJib.localScale.z + Vector3.up * heightLip * targetJib.localScale.y;

        }
    }

    /// <summary>
    /// Sets the grind start point (flattened) and end point. Midair, the start sits behind the rail
    /// centre by distance - speed*1.7: distance 12 at speed 5 gives 12 - 8.5 = 3.5; a large speed
    /// makes this negative and moves the start past the centre.
    /// </summary>
    void setGrindPosition(bool onAir = false)
    {
        if (onAir)
        {
            float willMove = skater.Rigi.velocity.magnitude * 1.7f;
            float distance = Vector3.Distance(traPos, targetJibPosition);
            float startDis = distance - willMove;
            randPosHoriz = new Vector3(targetJibPosition.x, 0, targetJibPosition.z) - jibFor * startDis;
        }
        else
        {
            // On the ground the start is the near end moved 0.5 inward along the rail.
            randPosHoriz = new Vector3(targetJibPosition.x, 0, targetJibPosition.z) - jibFor * railLenHalf + jibFor * 0.5f;
        }
        grindEndPos = (targetJibPosition + jibFor * railLenHalf) - jibFor * 0.5f;
        if (activeCubeDebug) cubeBlue.position = grindEndPos;
    }

    public void ToFixedUpdate()
    {
        // With an empty jib list nothing runs, including the "NOJIB" steering, which is only
        // reached when jibs exist but none is low enough.
        if (jibs.Count == 0)
        {
            return;
        }
        if (onPause)
        {
            if (onVelStop)
            {
                // Keeps vertical velocity so a paused skater can still fall.
                if (skater.Rigi.velocity.magnitude > 0)
                    skater.Rigi.velocity = new Vector3(0, skater.Rigi.velocity.y, 0);
            }
            return;
        }
        traPos = skater.Tra.position;
        traFor = new Vector3(skater.Tra.forward.x, 0, skater.Tra.forward.z);

        // Midair, steering follows the sign of the cross product between velocity and the
        // direction to the grind start; its y is the sine of the angle between them, so the 0.1
        // dead zone is about 5.7 degrees and leaves VecPush unchanged.
        if(skater.skst.state == SkaterState.State.OLLIE)
        {
            if (randPosHoriz != noPos)
            {
                toRandVec = (randPosHoriz) - new Vector3(traPos.x, 0, traPos.z);
                gtrv = new Vector3(toRandVec.x, 0, toRandVec.z);
                randAxis = Vector3.Cross(skater.GetHorizVelocity().normalized, gtrv.normalized);
                if (randAxis.y > 0.1f)
                {
                    skater.VecPush = new Vector2(1, 0);
                }
                else if (randAxis.y < -0.1f)
                {
                    skater.VecPush = new Vector2(-1, 0);
                }
            }
            else
            {
                skater.VecPush = Vector2.zero;
            }
            return;
        }

        // Checked before the counter is raised, so the respawn happens on the step after it
        // reaches 120. The skater is turned to face the world origin and skater.yy is synced to
        // the new yaw.
        if (cntStopping == 120)//止まったらやり直し
        {
            toInitPos();
            cntStopping = 0;
            if(skater.skst.state == SkaterState.State.CROUCH)
            {
                skater.OllieBtnUp();
            }
            flgResetApproach = false;
            skater.Tra.LookAt(Vector3.zero);
            skater.yy = skater.Tra.eulerAngles.y;
            GetTarget();

        }
        // Standing near the spawn point does not count as stuck.
        if (skater.Rigi.velocity.magnitude < 2 && Vector3.Distance(traPos,initPos) > 1)
        {
            if(cntStopping < 120)
            {
                cntStopping++;
            }
            // Almost stopped: a crouching skater is moved back 0.5 and pushed backwards at speed 4
            // with a released ollie; a pushing or landing skater starts a crouch.
            if(skater.Rigi.velocity.magnitude < 0.5)
            {
                if (skater.skst.state == SkaterState.State.CROUCH)
                {
                    cntStopping = 0;
                    skater.Tra.position -= skater.Tra.forward * 0.5f;
                    skater.Rigi.velocity = skater.Tra.forward * -4;
                    skater.TimeOllieBtn = 0.8f;
                    skater.OllieBtnUp();
                }
                else if (skater.skst.state == SkaterState.State.PUSH || skater.skst.state == SkaterState.State.RANDING)
                {
                    skater.OllieBtnDown();
                }
            }
        }
        else
        {
            cntStopping = 0;
        }

        // While grinding, the ollie is held down whenever TimeOllieBtn is at most 0.6. Within 1 of
        // grindEndPos it is released and the next rail is chosen midair; grindEndPos keeps rail
        // height, so this is a 3D distance.
        if (skater.grind.grindType != SkaterGrind.GrindType.NONE)//グラインド中
        {
            skater.VecPush = Vector2.zero;
            if (skater.TimeOllieBtn <= 0.6f)
                skater.OllieBtnDown();
            if (Vector3.Distance(grindEndPos, traPos) < 1f)
            {
                skater.OllieBtnUp();
                GetTargetAir();
            }
            return;
        }
        // GRIND state without a grind type: steering stays off.
        if(skater.skst.state == SkaterState.State.GRIND)
        {
            skater.VecPush = Vector2.zero;
            return;
        }
        if(skater.skst.state == SkaterState.State.CROUCH)
        {
            cntCrouch++;
        }
        if(cntCrouch > 0)
        {
            if(skater.skst.state != SkaterState.State.CROUCH)
            cntCrouch = 0;
        }
        
        // Exact comparison fires once per long crouch; the counter keeps rising until the crouch
        // ends.
        if(cntCrouch == 300)
        {
            skater.OllieBtnUp();
        }

        // Holds a crouch until a forward sphere cast (radius 0.9, range 4, from 1 up) hits, then
        // releases a full-strength ollie and restores the previous target type.
        if (targetType == "DANSA")
        {
            if(Physics.SphereCast(traPos + Vector3.up, 0.9f, traFor, out hitDansa, 4))
            {
                skater.TimeOllieBtn = 1f;
                skater.OllieBtnUp();
                targetType = preType;
            }
            if (skater.skst.state != SkaterState.State.CROUCH)
            {
                skater.OllieBtnDown();
            }
            return;
        }
        // Two sphere casts angled half right and half left look 20 ahead; hits on the target or on
        // untagged objects are ignored. When both hit, the skater turns toward the side whose hit
        // is farther, and when one hits it turns toward the other side. With neither, a centre hit
        // within 10 turns right, and a clear path picks a new target and leaves "WALL".
        if(targetType == "WALL")
        {
            bool rh = Physics.SphereCast(traPos + Vector3.up, 0.9f, traFor + skater.Tra.right * 0.5f, out hitR, 20f);
            bool lh = Physics.SphereCast(traPos + Vector3.up, 0.9f, traFor - skater.Tra.right * 0.5f, out hitL, 20f);
            if (rh)
            {
                if (hitR.transform == targetJib || (hitR.transform.tag != "Jib" && hitR.transform.tag != "JibChild"))
                {
                    rh = false;
                }
            }
            if (lh)
            {
                if (hitL.transform == targetJib || (hitL.transform.tag != "Jib" && hitL.transform.tag != "JibChild"))
                {
                    lh = false;
                }
            }
            if (rh && lh)
            {
                if (hitR.distance > hitL.distance)
                {
                    skater.VecPush = new Vector2(1, -0.3f);
                }
                else
                {
                    skater.VecPush = new Vector2(-1, -0.3f);
                }
            }
            else if (rh)
            {
                skater.VecPush = new Vector2(-1, -0.3f);
            }
            else if (lh)
            {
                skater.VecPush = new Vector2(1, -0.3f);
            }
            else if (Physics.SphereCast(traPos + Vector3.up, 0.9f, traFor, out hitC, 10f))
            {
                skater.VecPush = new Vector2(1, -0.3f);
            }
            else
            {
                GetTarget();
            }
        }
        else if (skater.Rigi.velocity.magnitude > 0.1f)
        {
            dirRay = traFor;
            if(skater.VecPush == new Vector2(1, -0.3f))
            {
                dirRay = (traFor * 3f + skater.Tra.right) / 4f;
            }
            else if (skater.VecPush == new Vector2(-1, -0.3f))
            {
                dirRay = (traFor * 3f - skater.Tra.right) / 4f;
            }

            isHitSearch = Physics.SphereCast(
                traPos + Vector3.up//高さ
                , 0.9f//SpehreCastの範囲
                , dirRay
                , out hitSearch, 7f
            );
            // Hits within 3 of the target point, on the target's parent or on the target itself
            // are not obstacles.
            if (isHitSearch)
            {
                if(Vector3.Distance(hitSearch.transform.position, targetJibPosition) < 3)
                {
                    isHitSearch = false;
                }
            }
            if(isHitSearch)
            if(targetJib != null && hitSearch.transform == targetJib.parent)
            {
                isHitSearch = false;
            }
            if (isHitSearch && hitSearch.transform != targetJib)
            {
                if (hitSearch.transform.tag == "Jib" //Rayの当たった対象がレールだった場合
                    || hitSearch.transform.tag == "JibChild" //Rayの当たった対象がレールだった場合
                    || hitSearch.transform.parent?.tag == "Jib" //Rayの当たった対象がレールだった場合
                    || hitSearch.transform.parent?.tag == "JibChild" //Rayの当たった対象がレールだった場合
                    )
                {
                    // Saved before classification even when the type ends up unchanged.
                    preType = targetType;
                    // Three parallel rays at heights 0.3, 0.4 and 0.5 classify the obstacle by
                    // comparing hit distances.
                    rayOver =
                    Physics.Raycast(
                        traPos + Vector3.up * 0.3f//高さ
                        , dirRay
                        , out hitOver, 15f//当たった対象までの距離
                    );
                    rayMiddle =
                    Physics.Raycast(
                        traPos + Vector3.up * 0.4f//高さ
                        , dirRay
                        , out hitMiddle, 15f//当たった対象までの距離
                    );
                    rayUnder =
                    Physics.Raycast(
                        traPos + Vector3.up * 0.5f//高さ
                        , dirRay
                        , out hitUnder, 15f//当たった対象までの距離
                    );
                    // Missing the 0.5 ray means the jib is lower than that height; it becomes
                    // "WALL" only when the skater is level (forward y within 0.1).
                    if (rayUnder == false)
                    {
                        if (skater.Tra.forward.y < 0.1f && skater.Tra.forward.y > -0.1f)
                        {
                            targetType = "WALL";
                        }
                    }
                    else if (hitOver.distance == hitMiddle.distance
                        || hitMiddle.distance == hitUnder.distance)//段差検知
                    {
                        bool rayHigher = Physics.SphereCast(
                        traPos + Vector3.up * 2f//高さ
                        , 1//SpehreCastの範囲
                        , dirRay
                        , out hitHigh, 15f//当たった対象までの距離
                        );
                        if (rayHigher)
                        {
                            targetType = "WALL";
                        }
                        else
                        {
                            targetType = "DANSA";
                            skater.VecPush = Vector2.zero;
                            if (skater.skst.state != SkaterState.State.CROUCH)
                            {
                                skater.OllieBtnDown();
                            }
                        }
                    }

                }
            }
        }

        // Jump trigger when the lip is closer than speed/1.5 (speed 6 gives 4). If targetLipPos
        // still holds noPos, this measures to the world origin.
        if (Vector3.Distance(targetLipPos, traPos) < skater.Rigi.velocity.magnitude / 1.5f)//tlipが近い
        {
            if (skater.VecPush != Vector2.zero)
            {
                skater.VecPush = Vector2.zero;
                if (skater.skst.state != SkaterState.State.CROUCH)
                {
                    skater.OllieBtnDown();
                }
            }
            // Within 1 while crouching: a full-strength ollie is released, VecOllie is set in half
            // the cases (and not reset otherwise), and a ramp target immediately looks for a rail;
            // returning skips the approach routines this step.
            if (Vector3.Distance(targetLipPos, traPos) < 1 && skater.skst.state == SkaterState.State.CROUCH)
            {
                skater.TimeOllieBtn = 1f;
                if (Random.value > 0.5f)
                {
                    skater.VecOllie = new Vector2(1.8f, 0);
                }
                skater.OllieBtnUp();
                if (targetType == "AIR")
                {
                    GetTargetAir();
                }
                return;
            }
        }

        if (targetType == "GRIND")
        {
            updateRailApproach();
        }
        else if (targetType == "AIR")
        {
            updateRampApproach();
        }
        else if (targetType == "NOJIB")
        {
            updateNojibApproach();
        }
    }

    /// <summary>
    /// Steers toward the grind start and keeps targetLipPos ahead of it, scaled by speed and rail
    /// height, so the lip trigger in ToFixedUpdate fires the ollie at the right distance.
    /// </summary>
    void updateRailApproach()
    {
        // Heading downhill while crouched: release the ollie instead of steering.
        if (skater.Tra.forward.y < -0.1f && skater.skst.state == SkaterState.State.CROUCH)
        {
            skater.OllieBtnUp();
            return;
        }
        // Signed angle: positive when the start point lies clockwise of the heading seen from
        // above (Cross y >= 0).
        tempToVec = (randPosHoriz) - new Vector3(traPos.x, 0, traPos.z);
        axis = Vector3.Cross(traFor, tempToVec);
        angle = (Vector3.Angle(traFor
            , tempToVec)) * (axis.y >= 0 ? 1 : -1);

        float tld = Vector3.Distance(traPos, targetLipPos);
        Vector3 randAxis = Vector3.Cross(jibFor, tempToVec);
        float randDeg = (Vector3.Angle(jibFor
                , tempToVec)) * (randAxis.y >= 0 ? 1 : -1);
        // Near the lip and more than 30 degrees off the rail axis, the start point slides along
        // the rail by speed*deltaTime*2 each step, narrowing the approach angle.
        if (tld < 5f)
        {
            if (randDeg > 30 || randDeg < -30)
            {
                randPosHoriz += (jibFor * skater.Rigi.velocity.magnitude) * Time.deltaTime * 2;
            }

        }
        

        // Lip sits behind the start by speed*deltaTime*65*factor, where factor is 1 for a rail at
        // skater height and 0.5 for one oh above. Example: speed 8, deltaTime 0.02, factor 1 gives
        // 10.4.
        targetLipPos = randPosHoriz - traFor * skater.Rigi.velocity.magnitude * Time.deltaTime * 65 * (0.5f + 0.5f * ((oh - (targetRh - skater.Tra.position.y)) / oh));
        // Same height as the skater so the lip test measures horizontal distance.
        targetLipPos = new Vector3(targetLipPos.x, skater.Tra.position.y, targetLipPos.z);
        if (activeCubeDebug)
        {
            cubeWhite.position = randPosHoriz;
            cubeRed.position = targetLipPos;
        }

        // If the lip is farther from the start than the skater already is, the skater is inside
        // the jump distance, so it brakes and skips steering unless landing or airborne.
        if ((Vector3.Distance(targetLipPos, randPosHoriz) > Vector3.Distance(traPos, randPosHoriz) && skater.skst.state != SkaterState.State.RANDING) && skater.skst.state != SkaterState.State.AIR)
        {
            skater.VecPush = new Vector2(0, -1);
            targetLipPos = randPosHoriz - traFor * skater.Rigi.velocity.magnitude * Time.deltaTime * 65 * (0.5f + 0.5f * ((oh - (targetRh - skater.Tra.position.y)) / oh));
            targetLipPos = new Vector3(targetLipPos.x, skater.Tra.position.y, targetLipPos.z);
            if(activeCubeDebug)cubeRed.position = targetLipPos;
            return;
        }

        // Loop-around: pushes straight under speed 3, turns gently away between 3 and 7, hard
        // above. It ends when the rail axis and the start direction are within 5 degrees or the
        // skater is more than 12 away.
        if (flgResetApproach)
        {
            if(skater.Rigi.velocity.magnitude < 3)
            {
                skater.VecPush = new Vector2(0, 1);
            }else if(skater.Rigi.velocity.magnitude >= 3 && skater.Rigi.velocity.magnitude < 7)
            {
                if(randDeg > 0)
                {
                    skater.VecPush = new Vector2(-0.2f, 0.8f);
                }
                else
                {
                    skater.VecPush = new Vector2(0.2f, 0.8f);
                }
            }
            else
            {
                if (randDeg > 0)
                {
                    skater.VecPush = new Vector2(-1, -0.3f);
                }
                else
                {
                    skater.VecPush = new Vector2(1, -0.3f);
                }
            }
            if(randDeg > -5 && randDeg < 5)
            {
                flgResetApproach = false;
            }
            if(Vector3.Distance(traPos,randPosHoriz) > 12)
            {
                flgResetApproach = false;
            }
            return;
        }
        // Normal steering: within 2 degrees push straight, 2 to 5 degrees turn gently, beyond 5
        // turn hard.
        if (angle < -2)
        {
            if (angle < -5)
            {
                skater.VecPush = new Vector2(-1, -0.3f);
            }
            else
            {
                skater.VecPush = new Vector2(-0.2f, 0.8f);
            }
        }
        else if (angle > 2)
        {
            if (angle > 5)
            {
                skater.VecPush = new Vector2(1, -0.3f);
            }
            else
            {
                skater.VecPush = new Vector2(0.2f, 0.8f);
            }
        }
        else
        {
            skater.VecPush = new Vector2(0, 1);
        }
    }

    /// <summary>
    /// Steers around a ramp so the skater approaches its lip head on: it picks an aiming point
    /// beside or behind the ramp and a waypoint offset along the ramp's local axis.
    /// </summary>
    void updateRampApproach()
    {
        Vector3 enter = targetJibPosition + jibFor * jfo * targetJib.localScale.z;//ジァンプ台周辺エッジ
        Vector3 exit = targetJibPosition - jibFor * jfo * targetJib.localScale.z;//ジァンプ台周辺エッジ
        Vector3 aiForTemp = new Vector3(traPos.x, targetJibPosition.y, traPos.z);
        float jirr = Vector3.Angle(traFor, jibFor);
        // Heading more than 10 degrees off the ramp axis while moving uses the exit edge for both
        // ends.
        if (Mathf.Abs(jirr) > 10f)
        {
            if (skater.Rigi.velocity.magnitude > 1f)
            {
                enter = exit;
            }
        }

        Vector3 enToAirAxis = Vector3.Cross(jibFor, aiForTemp - enter);

        // Signed angle in degrees between the ramp axis and the skater as seen from the enter
        // edge.
        radJibfToAi = (Vector3.Angle(jibFor, aiForTemp - enter)) * (enToAirAxis.y >= 0 ? 1 : -1);
        cosJibfToAi = Mathf.Cos(radJibfToAi * Mathf.Deg2Rad);

        // Skater on the enter side: aim two radii to the side of the exit edge, on the side given
        // by the angle sign, to swing around. Otherwise aim at the exit edge or the lip.
        if (cosJibfToAi > 0)
        {
            if (radJibfToAi > 0)
            {
                targetPos = exit + targetJib.right * (radius) * 2;
            }
            else
            {
                targetPos = exit - targetJib.right * (radius) * 2;
            }
        }
        else if (enter == exit)
        {
            targetPos = new Vector3(exit.x, 0, exit.z);
        }
        else
        {
            targetPos = new Vector3(targetLipPos.x, 0, targetLipPos.z);
        }

        targetVec = (traPos) - targetPos;

        // Rotated into the ramp's yaw frame so atan2(x, z) is the skater's bearing from targetPos
        // relative to the ramp forward.
        targetVec = Quaternion.Euler(0f, -targetJib.rotation.eulerAngles.y, 0f) * targetVec;
        radian = Mathf.Atan2(targetVec.x,
            targetVec.z) * Mathf.Rad2Deg;
        if (radian > 0)
        {
            degree = 180 - radian;
        }
        else
        {
            degree = 180 + radian;
        }
        // Example: bearing 135 gives degree 45 and tan -1, so the waypoint is radius behind
        // targetPos along the ramp axis; bearing 180 gives tan 0 and the waypoint is targetPos
        // itself.
        tan = -Mathf.Tan(degree * Mathf.Deg2Rad);

        tempToPos = new Vector3(targetPos.x, traPos.y, tan * radius + targetPos.z);

        Vector3 tempFrom = (tempToPos - targetPos);

        // Offset rotated back to world space around targetPos.
        tempToPos = Quaternion.Euler(0f, targetJib.rotation.eulerAngles.y, 0f) * tempFrom + targetPos;

        if (activeCubeDebug)
        {
            cubeWhite.position = tempToPos;
            cubeOrange.position = targetPos;
            cubeRed.position = targetLipPos;
        }

        tempToVec = tempToPos - traPos;

        axis = Vector3.Cross(traFor, tempToVec);
        angle = (Vector3.Angle(traFor
            , tempToVec)
            ) * (axis.y >= 0 ? 1 : -1);

        // Ramp approach uses a 1 degree dead zone and only hard turns.
        if (angle < -1)
        {
            skater.VecPush = new Vector2(-1, -0.3f);
        }
        else if (angle > 1)
        {
            skater.VecPush = new Vector2(1, -0.3f);
        }
        else
        {
            skater.VecPush = new Vector2(0, 1);
        }
    }

    /// <summary>
    /// Fallback when no jib qualifies: head toward the world origin with the same steering bands as
    /// the ramp approach.
    /// </summary>
    void updateNojibApproach()
    {
        tempToVec = Vector3.zero - traPos;

        axis = Vector3.Cross(traFor, tempToVec);
        angle = (Vector3.Angle(traFor
            , tempToVec)
            ) * (axis.y >= 0 ? 1 : -1);

        if (angle < -1)
        {
            skater.VecPush = new Vector2(-1, -0.3f);
        }
        else if (angle > 1)
        {
            skater.VecPush = new Vector2(1, -0.3f);
        }
        else
        {
            skater.VecPush = new Vector2(0, 1);
        }
    }
}
