/*
 * Builds a random skate park through the serialized editor. Generate shuffles the five box heights
 * and runs generate once per section. Each section spawns a base box, places side pieces along its
 * four sides in the order 180, 270, 0, 90, then places corner pieces from the first and last side
 * types stored in hasiSideN. Last come top obstacles at the points gathered in allInfoUwa during
 * those placements. Every placement calls editor.AppearJib and then sets position, rotation and
 * scale on editor.SelectTransform. resetValue rebuilds the per-section fields after each section,
 * and fixed decorations and an optional texture set follow the last section.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ParkGenerator : MonoBehaviour
{
    /// <summary>
    /// Every spawn goes through this editor; after each AppearJib call the code edits
    /// editor.SelectTransform to place the piece it just spawned.
    /// </summary>
    [SerializeField]
    private ParkEditor editor;

    /// <summary>
    /// basePosX and basePosZ are the current box's half-extents along x and z, and baseScaY is its
    /// height scale.
    /// </summary>
    float basePosX, basePosZ, baseScaY;
    /// <summary>
    /// Next write slot in hasiSideN; each side call advances it by two, so it reaches 8 after the
    /// four sides of a section.
    /// </summary>
    int indSKJ = 0;
    /// <summary>
    /// Outward distance of section 0, kept so that sections 1 to 4 are spaced from it.
    /// </summary>
    float outPosCenter;
    /// <summary>
    /// Centre of the current section; it starts as the zero vector, so section 0 is built around
    /// the origin.
    /// </summary>
    Vector3 centerOfSection;

    /// <summary>
    /// Both tables are indexed by side-piece type 0 to 8 and give the editor id of the side piece
    /// and of the matching corner piece.
    /// </summary>
    int[] sideIds = { 5, 5, 5, 8, 9, 10, 17, 30, 32 };
    int[] kadoIds = { 6, 7, 7, 11, 12, 13, 18, 31, 33 };
    /// <summary>
    /// Per-type depth scale and outward offset from the box edge; generate multiplies both by the
    /// section height in place.
    /// </summary>
    float[] sideScaZengo = { 1f, 1.5f, 2f, 1f, 1f, 1f, 1f, 1f, 1f };
    float[] posAddJibCenter = { 2f, 3f, 4f, 2.5f, 2.5f, 1.5f, 4f, 2f, 4f };

    /// <summary>
    /// Candidate heights; after the shuffle in Generate, indSec picks a different one for each of
    /// the five sections.
    /// </summary>
    float[] scaYselection = { 1f, 1.5f, 2f, 2.5f, 3f };

    List<int> allSideN = new List<int>();
    /// <summary>
    /// First and last piece type of each side, two entries per side in placement order.
    /// </summary>
    int[] hasiSideN = new int[8];
    /// <summary>
    /// Pool of decoration ids from which generateNnJibs draws two.
    /// </summary>
    int[] nnIds = { 500, 503, 504, 505, 506, 507, 508, 509, 510 };
    /// <summary>
    /// Index of the section being built; it selects both the height and the direction of the
    /// section centre.
    /// </summary>
    int indSec;

    /// <summary>
    /// Points where generateUwamono places obstacles, each with a position, the type of the piece
    /// below (baseN, -1 for the box centre) and a yaw.
    /// </summary>
    List<InfoUwamonoPosition> allInfoUwa = new List<InfoUwamonoPosition>();

    public void Generate(bool isMatRandom = false)
    {
        // Shuffle returns a shuffled copy, so the assignment is what applies the new order.
        scaYselection = Shuffle(scaYselection);
        for (int i = 0; i < 5; i++)
        {
            generate();
            ++indSec;
        }
        generateNnJibs();
        if (isMatRandom)
        {
            settingMaterials();
        }
    }


    /// <summary>
    /// Clears per-section state after a section is finished. The lookup arrays are rebuilt unscaled
    /// because generate multiplies them by the height in place; otherwise each section would scale
    /// the previous product. indSKJ must return to 0, or the next section would write past the 8
    /// slots of hasiSideN.
    /// </summary>
    private void resetValue()
    {
        basePosX = 0f;
        basePosZ = 0f;
        baseScaY = 0;
        allSideN = new List<int>();
        hasiSideN = new int[8];
        indSKJ = 0;
        allInfoUwa = new List<InfoUwamonoPosition>();
        sideScaZengo = new float[] { 1f, 1.5f, 2f, 1f, 1f, 1f, 1, 1f, 1f };
        posAddJibCenter = new float[] { 2f, 3f, 4f, 2.5f, 2.5f, 1.5f, 4f, 2f, 4f };
        editor.SelectTransform = null;
    }

    /// <summary>
    /// Builds one section: picks the box footprint, spawns and places the box, lays out the sides
    /// and corners, then spawns the top obstacles before resetting.
    /// </summary>
    private void generate()
    {
        // Random.value can return exactly 1, so multiplying by 5.999 and flooring keeps the result
        // within 0 to 5.
        int randWid = Mathf.FloorToInt(UnityEngine.Random.value * 5.999f);
        int randLen = Mathf.FloorToInt(UnityEngine.Random.value * 5.999f);

        // Makes the box long on one axis and short on the other. For example, randWid 4 and
        // randLen 1 stay as they are, randWid 1 and randLen 0 become 2 and 1, and randWid 5 with
        // randLen 4 keeps 5 while randLen is rerolled to 0 to 2, with 0 raised to 1. In the else
        // branch, randWid 0 and randLen 5 give randLen 6 and randWid 1.
        if (randWid > randLen)
        {
            if (randWid < 3)
            {
                ++randWid;
            }
            if (randLen > 2)
            {
                randLen = Mathf.FloorToInt(UnityEngine.Random.value * 2.999f);
            }
            if (randLen == 0)
            {
                randLen = 1;
            }
        }
        else
        {
            if (randWid < 3)
            {
                ++randLen;
            }
            if (randWid > 2)
            {
                randWid = Mathf.FloorToInt(UnityEngine.Random.value * 2.999f);
            }
            if (randWid == 0)
            {
                randWid = 1;
            }
        }
        int w = randWid;
        int l = randLen;

        editor.AppearJib(2, false);

        // Footprint scale from the step counts; for example w 4 gives wid 2.5 and l 1 gives len 1.
        float wid = w * 0.5f + 0.5f;
        float len = l * 0.5f + 0.5f;
        baseScaY = scaYselection[indSec];
        // For example, if section 0 has height 2 (posOut 32) and section 1 has height 1 (posOut
        // 27), section 1 is centred at (59, 0, 0). Sections 1 to 4 sit on +x, +z, -x and -z.
        float posOut = 22f + baseScaY * 5f;
        if (indSec == 0)
        {
            outPosCenter = posOut;
        }
        else
        {
            if( indSec == 1)
            {
                centerOfSection = new Vector3(outPosCenter+posOut, 0f, 0f);
            }
            else if( indSec == 2)
            {
                centerOfSection = new Vector3(0f, 0f, outPosCenter + posOut);
            }
            else if( indSec == 3)
            {
                centerOfSection = new Vector3(-outPosCenter - posOut, 0f, 0);
            }
            else if( indSec == 4)
            {
                centerOfSection = new Vector3(0f, 0f, -outPosCenter - posOut);
            }
            editor.SelectTransform.position = centerOfSection;
        }
        // The x scale comes from len and the z scale from wid, matching basePosX and basePosZ
        // below.
        editor.SelectTransform.localScale = new Vector3(len, baseScaY, wid);

        for (int i=0; i<sideScaZengo.Length; ++i)
        {
            sideScaZengo[i] *= baseScaY;
            posAddJibCenter[i] *= baseScaY;
        }

        // Number of pieces per side, at least 1, growing with the box length along that side. l 1
        // gives 1, l 3 gives 1 or 2 and l 5 gives 1 to 3. wn uses l for the 180 and 0 sides, and
        // ln uses w for the 270 and 90 sides.
        int wn1 = Mathf.FloorToInt(UnityEngine.Random.value * (l + 1) / 2.001f) + 1;
        int ln1 = Mathf.FloorToInt(UnityEngine.Random.value * (w + 1) / 2.001f) + 1;
        int wn2 = Mathf.FloorToInt(UnityEngine.Random.value * (l + 1) / 2.001f) + 1;
        int ln2 = Mathf.FloorToInt(UnityEngine.Random.value * (w + 1) / 2.001f) + 1;

        // Half-extent equals 6 times the scale; for example len 2.5 gives 15.
        basePosX = 12f * len / 2f;
        basePosZ = 12f * wid / 2f;

        // The order matters: each call appends its first and last type to hasiSideN. Slots 0 and 1
        // belong to the 180 side, 2 and 3 to 270, 4 and 5 to 0, and 6 and 7 to 90.
        generateSideJibs(wn1, 180f);
        generateSideJibs(ln1, 270f);
        generateSideJibs(wn2, 0f);
        generateSideJibs(ln2, 90f);

        // Each corner pairs the last piece of one side with the first piece of the next; the 90
        // corner wraps around to slot 0, the first piece of the 180 side.
        generateKadoJibs(180f, hasiSideN[1], hasiSideN[2]);
        generateKadoJibs(270f, hasiSideN[3], hasiSideN[4]);
        generateKadoJibs(0f, hasiSideN[5], hasiSideN[6]);
        generateKadoJibs(90f, hasiSideN[7], hasiSideN[0]);

        // A centre obstacle is added only when the longer dimension is 2 to 4. Its yaw is 0 when
        // the width is longer and 90 otherwise; equal counts take the else branch.
        if (randWid > randLen)
        {
            if (randWid > 1 && randWid < 5)
            {
                allInfoUwa.Add(new InfoUwamonoPosition(new Vector3(centerOfSection.x, baseScaY, centerOfSection.z), -1, 0f));
            }
        }
        else if (randWid <= randLen)
        {
            if (randLen > 1 && randLen < 5)
            {
                allInfoUwa.Add(new InfoUwamonoPosition(new Vector3(centerOfSection.x, baseScaY, centerOfSection.z), -1, 90f));
            }
        }

        generateUwamono();

        // Must come last: generateUwamono still reads allInfoUwa and baseScaY.
        resetValue();
    }

    /// <summary>
    /// Spreads div pieces evenly along one side of the box; rot 180, 270, 0 and 90 put them on the
    /// +z, +x, -z and -x side. rot only arrives as one of these four literals, so the exact float
    /// comparisons match.
    /// </summary>
    private void generateSideJibs( int div, float rot)
    {
        // Type of the previous piece; 99 before the first piece.
        int prev = 99;

        for(int i=0; i<div; ++i)
        {
            float jx = 0f;
            float basePosHalf1 = basePosX;
            float basePosHalf2 = basePosZ;
            // On the 90 and 270 sides the side runs along z, so the along-side and outward
            // half-extents swap.
            if (rot == 90f || rot == 270f)
            {
                basePosHalf1 = basePosZ;
                basePosHalf2 = basePosX;
            }

            // Random.value can be 1, so the factor 8.999 keeps the type within 0 to 8.
            int jn = Mathf.FloorToInt(UnityEngine.Random.value * 8.999f);

            // Rerolls restricted types on short sides. Type 5 stays only when the side has 3 or
            // more pieces, and types 4, 7 and 8 only when it has 2 or more. A reroll of 0, 1 or 2
            // maps to type 1, 2 or 6.
            int fb = -1;
            if (div < 3)
            {
                if (jn == 5)
                {
                    fb = Mathf.FloorToInt(UnityEngine.Random.value * 2.999f);
                }
            }
            if (div == 1)
            {
                if (jn == 4 || jn == 7 || jn == 8)
                {
                    fb = Mathf.FloorToInt(UnityEngine.Random.value * 2.999f);
                }
            }

            if (fb == 0)
            {
                jn = 1;
            }
            else if (fb == 1)
            {
                jn = 2;
            }
            else if (fb == 2)
            {
                jn = 6;
            }

            editor.AppearJib(sideIds[jn], false);
            allSideN.Add(jn);

            // With div 1 both branches fire and write the same type twice, so every side fills
            // exactly two slots.
            if (i == 0)
            {
                hasiSideN[indSKJ++] = jn;
            }
            if (i == div - 1)
            {
                hasiSideN[indSKJ++] = jn;
            }

            editor.SelectTransform.rotation = Quaternion.Euler(0f, rot, 0f);

            // One quarter of the piece's share of the side; for example half-extent 12 with div 3
            // gives 2. Types 6 and 8 are halved below.
            float scaX = basePosHalf1 * 2f / div / 4f;
            float scaZ = sideScaZengo[jn];

            float scaAdd = 1f;

            if (jn == 4)
            {
                scaAdd *= 0.75f;
            }
            else if (jn == 5)
            {
                scaAdd *= 0.6f;
            }

            if (jn == 6 || jn == 8)
            {
                scaX *= 0.5f;
            }

            editor.SelectTransform.localScale = new Vector3(scaX, scaAdd * baseScaY, scaZ);

            // minUm reverses the ordering on the 180 and 90 sides. After the axis swaps below, the
            // pieces then run around the box, so each side's last piece sits at the corner where
            // the next side's first piece starts: 180 runs from -x to +x, 270 from +z to -z, 0
            // from +x to -x, and 90 from -z to +z.
            float minUm = 1f;
            if (rot == 180f || rot == 90f)
            {
                minUm = -1f;
            }
            // Centres of div equal segments; for example half-extent 12 with div 4 gives 9, 3, -3
            // and -9 before minUm. With div 1 the piece stays at 0.
            if (div == 2)
            {
                if (i == 0)
                {
                    jx = basePosHalf1 / 2f * minUm;
                }
                else if (i == 1)
                {
                    jx = basePosHalf1 / 2f * -1f * minUm;
                }
            }
            else if (div == 3)
            {
                if (i == 0)
                {
                    jx = basePosHalf1 * 2f / 3f * minUm;
                }
                else if (i == 1)
                {
                    jx = 0f;
                }
                else if (i == 2)
                {
                    jx = basePosHalf1 * 2f / 3f * -1f * minUm;
                }
            }
            else if (div == 4)
            {
                if (i == 0)
                {
                    jx = basePosHalf1 * 2f / 4f * 1.5f * minUm;
                }
                else if (i == 1)
                {
                    jx = basePosHalf1 * 2f / 4f * 0.5f * minUm;
                }
                else if (i == 2)
                {
                    jx = basePosHalf1 * 2f / 4f * -0.5f * minUm;
                }
                else if (i == 3)
                {
                    jx = basePosHalf1 * 2f / 4f * -1.5f * minUm;
                }

            }

            float jz = basePosHalf2 + posAddJibCenter[jn];

            float x = jx;
            float z = jz;

            if (rot == 90f || rot == 270f)
            {
                x = jz;
                z = jx;
            }

            // Moves the 0 side onto -z and the 90 side onto -x.
            if (rot == 0f)
            {
                z *= -1f;
            }
            if (rot == 90f)
            {
                x *= -1f;
            }

            x += centerOfSection.x;
            z += centerOfSection.z;

            editor.SelectTransform.position = new Vector3(x, 0f, z);

            // Recomputed because types 6 and 8 halved scaX; the threshold below uses the unhalved
            // share.
            scaX = basePosHalf1 * 2f / div / 4f;

            // A piece with a long enough share gets an obstacle on itself. The share must be at
            // least 6 for most types, 3 for types 7 and 8, and 8 for type 6. For example,
            // half-extent 12 with div 1 gives 6, so every type except 6 qualifies.
            if (( scaX>=6f && jn!=6) || (scaX >= 3f && jn >= 7) || (jn==6 && scaX >= 8f))
            {
                allInfoUwa.Add(new InfoUwamonoPosition(editor.SelectTransform.position, jn, rot));
            }

            // From the second piece on, a piece of any type except 0 and 7 adds a point at the
            // seam with the previous piece. Neighbouring centres are 4*scaX apart, so the point
            // lies 2*scaX toward the previous piece, pulled back by 0.1. The sign follows the side
            // on which the previous piece lies.
            if (i > 0)
            {
                if (jn != 0 && jn != 7)
                {
                    if (prev == 99 || prev != 8 || (jn != 1 && jn != 2))
                    {
                        if (rot == 0f || rot == 270f)
                        {
                            Vector3 tmpPos = new Vector3(x - 0.1f + scaX * 2f, 0f, z);
                            if (rot == 270f)
                            {
                                tmpPos = new Vector3(x, 0f, z - 0.1f + scaX * 2f);
                            }
                            allInfoUwa.Add(new InfoUwamonoPosition(tmpPos, jn, rot));
                        }
                        else
                        {
                            Vector3 tmpPos = new Vector3(x + 0.1f - scaX * 2f, 0f, z);
                            if (rot == 90)
                            {
                                tmpPos = new Vector3(x, 0f, z + 0.1f - scaX * 2f);
                            }
                            allInfoUwa.Add(new InfoUwamonoPosition(tmpPos, jn, rot));
                        }
                    }
                    else
                    {
                        // A type 1 or 2 right after a type 8 gets no seam point; continue also
                        // skips the update of prev, so prev stays 8 for the next piece.
                        continue;
                    }
                }
            }

            prev = jn;
        }
    }

    /// <summary>
    /// Places one corner piece between jn, the last piece of one side, and je, the first piece of
    /// the next. rot names the corner: 180 at +x+z, 270 at +x-z, 0 at -x-z and 90 at -x+z. No
    /// corner is placed when one type is 0 to 2 and the other is 3 to 5.
    /// </summary>
    private void generateKadoJibs( float rot, int jn, int je )
    {

        if (jn == 0 || jn == 1 || jn == 2)
        {
            if (je == 3 || je == 4 || je == 5)
            {
                return;
            }
        }
        if (jn == 3 || jn == 4 || jn == 5)
        {
            if (je == 0 || je == 1 || je == 2)
            {
                return;
            }
        }

        int kid = getKadoJibId(jn, je);


        // Type 8 on either side allows only corner types 3 and above.
        if (jn == 8 || je == 8)
        {
            if(kid <= 2)
            {
                return;
            }
        }

        editor.AppearJib(kadoIds[kid], false);
        float last_rot = rot;

        
        // For corner types 0 to 2, the offset along each axis comes from the type of the side
        // facing that axis, with type 6 read as 0 for offsets and scales.
        if (kid <= 2)
        {
            if (je == 6)
            {
                je = 0;
            }
            if (jn == 6)
            {
                jn = 0;
            }
            if (rot == 180f)
            {
                editor.SelectTransform.position = new Vector3(basePosX + posAddJibCenter[je] + centerOfSection.x, 0f, basePosZ + posAddJibCenter[jn] + centerOfSection.z );
            }
            else if (rot == 270f)
            {
                editor.SelectTransform.position = new Vector3(basePosX + posAddJibCenter[jn] + centerOfSection.x, 0f, -basePosZ - posAddJibCenter[je] + centerOfSection.z);
            }
            else if (rot == 0f)
            {
                editor.SelectTransform.position = new Vector3(-basePosX - posAddJibCenter[je] + centerOfSection.x, 0f, -basePosZ - posAddJibCenter[jn] + centerOfSection.z);
            }
            else if (rot == 90f)
            {
                editor.SelectTransform.position = new Vector3(-basePosX - posAddJibCenter[jn] + centerOfSection.x, 0f, basePosZ + posAddJibCenter[je] + centerOfSection.z);
            }
            editor.SelectTransform.localScale = new Vector3(sideScaZengo[je], baseScaY, sideScaZengo[jn]);
        }
        else
        {
            // Other corner types use kid's own offset on both axes, shrink in height for 4 and 5
            // as side pieces do, and turn a further 90 degrees.
            if (rot == 180f)
            {
                editor.SelectTransform.position = new Vector3(basePosX + posAddJibCenter[kid] + centerOfSection.x, 0f, basePosZ + posAddJibCenter[kid] + centerOfSection.z);
            }
            else if (rot == 270f)
            {
                editor.SelectTransform.position = new Vector3(basePosX + posAddJibCenter[kid] + centerOfSection.x, 0f, -basePosZ - posAddJibCenter[kid] + centerOfSection.z);
            }
            else if (rot == 0f)
            {
                editor.SelectTransform.position = new Vector3(-basePosX - posAddJibCenter[kid] + centerOfSection.x, 0f, -basePosZ - posAddJibCenter[kid] + centerOfSection.z);
            }
            else if (rot == 90f)
            {
                editor.SelectTransform.position = new Vector3(-basePosX - posAddJibCenter[kid] + centerOfSection.x, 0f, basePosZ + posAddJibCenter[kid] + centerOfSection.z);
            }
            if (kid == 4)
            {
                editor.SelectTransform.localScale = new Vector3(sideScaZengo[kid], 0.75f * baseScaY, sideScaZengo[kid]);
            }
            else if (kid == 5)
            {
                editor.SelectTransform.localScale = new Vector3(sideScaZengo[kid], 0.6f * baseScaY, sideScaZengo[kid]);
            }
            else
            {
                editor.SelectTransform.localScale = new Vector3(sideScaZengo[kid], baseScaY, sideScaZengo[kid]);
            }
            rot += 90f;
        }
        editor.SelectTransform.rotation = Quaternion.Euler(0f, rot, 0f);

        // Records obstacle points for corner types 3 and up. The step length is 4, or 2 for type 7
        // and 2.5 for types 3 to 5, and its signs and the yaw steps depend on which corner this
        // is.
        if (kid >= 3)
        {
            float x = 4f;
            float z = 4f;

            if (kid == 7)
            {
                z = x = 2f;
            }

            if (kid == 3 || kid == 4 || kid == 5)
            {
                z = x = 2.5f;
            }

            float new_rot = last_rot;
            float add_angle = 90f;
            if (last_rot == 0f)
            {
                x *= -1f;
                z *= -1f;
            }else if (last_rot == 90f)
            {
                x *= -1f;
                new_rot += 90f;
                add_angle = -90f;
            }
            else if (last_rot == 270f)
            {
                z *= -1f;
                new_rot += 90f;
                add_angle = -90f;
            }

            // When both sides match, a type 7 or 8 corner gets a point at the corner with yaw
            // last_rot+45, which generateUwamono treats as diagonal.
            if (kid >= 7 && je==jn)
            {
                allInfoUwa.Add(new InfoUwamonoPosition(editor.SelectTransform.position, kid, last_rot+45f));
            }

            if (je != jn)
            {
                // Since kid is at least 3 here, this returns only for a type 7 corner whose other
                // side is neither 0 nor 7.
                if (kid == 0 || kid == 7)
                {
                    if (  ( kid == jn && je != 0 && je != 7) || ( kid == je && jn != 0 && jn != 7) )
                    {
                        return;
                    }
                }

                // Shifts from the corner by (sideScaZengo[kid] - 0.02) steps; for example 1.5 with
                // step 2.5 gives 3.7. The shift is along x when kid came from je on the 0 and 180
                // corners or from jn on the 90 and 270 corners, and along z otherwise.
                if(( kid==je && ( last_rot==0f || last_rot==180f ) ) || (kid==jn && (last_rot==90f || last_rot==270f) ) )
                {
                    Vector3 tmpPos = editor.SelectTransform.position - new Vector3( (sideScaZengo[kid]-0.02f)*x, 0f, 0f);
                    allInfoUwa.Add(new InfoUwamonoPosition(tmpPos, kid, new_rot));
                }
                else
                {
                    Vector3 tmpPos = editor.SelectTransform.position - new Vector3( 0f, 0f, (sideScaZengo[kid]-0.02f)*z);
                    allInfoUwa.Add(new InfoUwamonoPosition(tmpPos, kid, new_rot+add_angle));
                }
            }
        }
    }

    /// <summary>
    /// The corner type follows jn when jn is 1, 2, 3 or 6 and je otherwise; for example jn 4 and je
    /// 2 give 2.
    /// </summary>
    private int getKadoJibId(int jn, int je)
    {
        if ( jn == 1 || jn == 2 || jn == 3 || jn == 6)
        {
            return jn;
        }
        else
        {
            return je;
        }
    }

    /// <summary>
    /// For each recorded point, picks an obstacle id and pitch from the type of the piece below,
    /// then spawns the obstacle and places it relative to the section height. Pitch 0 means flat.
    /// For types 7 and 8, a yaw that is not a multiple of 90 marks a diagonal corner point.
    /// </summary>
    private void generateUwamono()
    {
        float scaAdd = baseScaY;
        for (int i=0; i< allInfoUwa.Count; ++i)
        {
            // Defaults are id 20, flat, for a baseN that matches no branch.
            int uwaId = 20;
            float uwaRot = 0f;
            // Reset for each point because the tall-section branch below lowers it.
            scaAdd = baseScaY;
            if( allInfoUwa[i].baseN == 0)
            {
                uwaRot = -20.5f;
                if(UnityEngine.Random.value>0.5f)
                {
                    uwaId = 20;
                }
                else
                {
                    uwaId = 25;
                }
            }
            else if( allInfoUwa[i].baseN==1)
            {
                uwaRot = -14f;
                if (UnityEngine.Random.value > 0.5f)
                {
                    uwaId = 21;
                }
                else
                {
                    uwaId = 26;
                }
            }
            else if(allInfoUwa[i].baseN==2)
            {
                uwaRot = -10.5f;
                if (UnityEngine.Random.value > 0.5f)
                {
                    uwaId = 21;
                }
                else
                {
                    uwaId = 26;
                }
            }
            else if(allInfoUwa[i].baseN == 3)
            {
                if (UnityEngine.Random.value > 0.5f)
                {
                    uwaRot = -14f;
                }
                uwaId = 21;
            }
            else if(allInfoUwa[i].baseN == 4)
            {
                if (UnityEngine.Random.value > 0.5f)
                {
                    uwaRot = -20.5f;
                }
                uwaId = 36;
            }
            else if(allInfoUwa[i].baseN==5)
            {
                uwaRot = -20.5f;
                uwaId = 36;
            }
            else if(allInfoUwa[i].baseN == 6)
            {
                uwaId = 21;
            }
            else if (allInfoUwa[i].baseN == 7 )
            {
                uwaRot = -20.5f;
                uwaId = 25;

                if (allInfoUwa[i].rot != 0f && allInfoUwa[i].rot != 90f && allInfoUwa[i].rot != 180f && allInfoUwa[i].rot != 270f)
                {
                    uwaId = 26;
                    uwaRot = -14f;
                }
            }else if(allInfoUwa[i].baseN == 8)
            {
                uwaRot = -10.5f;
                uwaId = 26;
                if (allInfoUwa[i].rot != 0f && allInfoUwa[i].rot != 90f && allInfoUwa[i].rot != 180f && allInfoUwa[i].rot != 270f)
                {
                    uwaRot = -8f;
                    uwaId = 27;
                }
            }else if(allInfoUwa[i].baseN == -1)
            {
                uwaId = 28;
            }

            editor.AppearJib(uwaId, false);

            // Ids 20 to 24 sit at the point when flat and are lowered by height minus 0.7 when
            // tilted. At height 2 the scale becomes (1, 1.7, 2).
            if( uwaId>=20 && uwaId<=24)
            {
                if( uwaRot == 0f)
                {
                    editor.SelectTransform.position = allInfoUwa[i].pos;
                }
                else
                {
                    editor.SelectTransform.position = allInfoUwa[i].pos-Vector3.up*(baseScaY-0.7f);
                }
                editor.SelectTransform.localScale = new Vector3(1f, 1f+ (baseScaY-1f)* 0.7f, baseScaY);
            }
            else if( uwaId>=25 && uwaId<=39)
            {
                if (uwaId >= 35)
                {
                    // The yaw is set first so that forward already points the final way when the
                    // obstacle is pushed back 2 or 6 along it.
                    editor.SelectTransform.rotation = Quaternion.Euler(0f, allInfoUwa[i].rot, 0f);
                    if (uwaRot == 0f)
                    {
                        editor.SelectTransform.position = allInfoUwa[i].pos + Vector3.up * (baseScaY - 0.08f) - editor.SelectTransform.forward * 2f;
                    }
                    else
                    {
                        editor.SelectTransform.position = allInfoUwa[i].pos + Vector3.up * (baseScaY - 0.3f) - editor.SelectTransform.forward * 6f;
                    }
                }
                else
                {
                    if (uwaRot == 0f)
                    {
                        editor.SelectTransform.position = allInfoUwa[i].pos + Vector3.up * (baseScaY - 1f) / 2f;
                    }
                    else
                    {
                        editor.SelectTransform.position = allInfoUwa[i].pos - Vector3.up * (baseScaY - 1f) / 4f;
                    }
                    // Above height 2, tilted obstacles rise a further 0.5 and the uniform scale
                    // becomes height minus 0.5, for example 2.5 at height 3.
                    if(baseScaY> 2f)
                    {
                        if (uwaRot != 0f)
                        {
                            editor.SelectTransform.position += Vector3.up * 0.5f;
                        }
                        scaAdd = baseScaY - 0.5f;
                    }
                }

                editor.SelectTransform.localScale = new Vector3(scaAdd, scaAdd, scaAdd);
            }
            editor.SelectTransform.rotation = Quaternion.Euler(uwaRot, allInfoUwa[i].rot, 0f);

            // The centre obstacle, id 28, goes through the 25 to 39 branch and is then set back to
            // unit scale.
            if (allInfoUwa[i].baseN == -1)
            {
                editor.SelectTransform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Adds fixed decorations after all sections. Two random picks from nnIds go to opposite
    /// corners (55, -55) and (-55, 55), id 40 to (55, 55) and id 511 to (-65, -65), and then the
    /// selection is ended.
    /// </summary>
    private void generateNnJibs()
    {
        int rand = Mathf.FloorToInt(UnityEngine.Random.value * 8.999f);
        editor.AppearJib(nnIds[rand], false);
        editor.SelectTransform.position = new Vector3( 55f, 0f, -55f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, -135f, 0f);

        int rand2 = Mathf.FloorToInt(UnityEngine.Random.value * 8.999f);

        // Rerolls only once, so the two picks can still match.
        if (rand2 == rand)
        {
            rand2 = Mathf.FloorToInt(UnityEngine.Random.value * 8.999f);
        }

        editor.AppearJib(nnIds[rand2], false);
        editor.SelectTransform.position = new Vector3( -55f, 0f, 55f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, -135f, 0f);

        editor.AppearJib(40, false);
        editor.SelectTransform.position = new Vector3(55f, 0f, 55f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, 135f, 0f);

        editor.AppearJib(511, false);
        editor.SelectTransform.position = new Vector3(-65f, 0f, -65f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, 225f, 0f);

        editor.SelectEnd();
    }

    /// <summary>
    /// Encloses the park with four long walls of id 10 at 109 on each axis, four short diagonal
    /// walls at ±97 and four id 2 pieces at the ±103 corners. It then ends the selection and sets
    /// the four texture slots to fixed values.
    /// </summary>
    private void toBattlePark()
    {
        editor.AppearJib(10, false);
        editor.SelectTransform.position = new Vector3(0f, 0f, 109f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
        editor.SelectTransform.localScale = new Vector3(50f, 2f, 2f);

        editor.AppearJib(10, false);
        editor.SelectTransform.position = new Vector3(109f, 0f, 0f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, 90f, 0f);
        editor.SelectTransform.localScale = new Vector3(50f, 2f, 2f);

        editor.AppearJib(10, false);
        editor.SelectTransform.position = new Vector3(-109f, 0f, 0f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, -90f, 0f);
        editor.SelectTransform.localScale = new Vector3(50f, 2f, 2f);

        editor.AppearJib(10, false);
        editor.SelectTransform.position = new Vector3(0f, 0f, -109f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, 180f, 0f);
        editor.SelectTransform.localScale = new Vector3(50f, 2f, 2f);

        editor.AppearJib(10, false);
        editor.SelectTransform.position = new Vector3(97f, 0f, 97f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, 45f, 0f);
        editor.SelectTransform.localScale = new Vector3(10f, 2f, 2f);

        editor.AppearJib(10, false);
        editor.SelectTransform.position = new Vector3(-97f, 0f, 97f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, -45f, 0f);
        editor.SelectTransform.localScale = new Vector3(10f, 2f, 2f);

        editor.AppearJib(10, false);
        editor.SelectTransform.position = new Vector3(97f, 0f, -97f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, 135f, 0f);
        editor.SelectTransform.localScale = new Vector3(10f, 2f, 2f);

        editor.AppearJib(10, false);
        editor.SelectTransform.position = new Vector3(-97f, 0f, -97f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, -135f, 0f);
        editor.SelectTransform.localScale = new Vector3(10f, 2f, 2f);

        editor.AppearJib(2, false);
        editor.SelectTransform.position = new Vector3(103f, 0f, 103f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, -45f, 0f);
        editor.SelectTransform.localScale = new Vector3(1f, 3.33f, 3f);

        editor.AppearJib(2, false);
        editor.SelectTransform.position = new Vector3(-103f, 0f, 103f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, 45f, 0f);
        editor.SelectTransform.localScale = new Vector3(1f, 3.33f, 3f);

        editor.AppearJib(2, false);
        editor.SelectTransform.position = new Vector3(103f, 0f, -103f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, 45f, 0f);
        editor.SelectTransform.localScale = new Vector3(1f, 3.33f, 3f);

        editor.AppearJib(2, false);
        editor.SelectTransform.position = new Vector3(-103f, 0f, -103f);
        editor.SelectTransform.rotation = Quaternion.Euler(0f, -45f, 0f);
        editor.SelectTransform.localScale = new Vector3(1f, 3.33f, 3f);

        editor.SelectEnd();

        editor.ToChangeTex(0, 2);
        editor.ToChangeTex(1, 2);
        editor.ToChangeTex(2, 8);
        editor.ToChangeTex(3, 18);
    }

    /// <summary>
    /// Sets slot 0 to 2 and picks random map and side textures for slots 1 and 2, with slot 3
    /// derived from the side pick.
    /// </summary>
    private void settingMaterials()
    {
        int[] map_tex_ids = { 1, 2, 3, 9, 10, 11 };
        int[] side_tex_ids = { 0, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14 };
        int[] llTex = { 1, 1, 8, 7, 5, 4, 3, 1, 1, 10, 12, 6 };

        int rand_map = Mathf.FloorToInt(UnityEngine.Random.value * 5.999f);
        int rand_side = Mathf.FloorToInt(UnityEngine.Random.value * 11.999f);

        int rand_ll = 1;
        // For map indices 0 and 3, side indices 0 and 7 move to 1, and the slot 3 value comes from
        // llTex; other maps keep 1. The value is taken before the bump below, so it uses the
        // earlier side index.
        if (rand_map == 0 || rand_map==3 )
        {
            if ( rand_side==0 || rand_side==7)
            {
                rand_side = 1;
            }
            rand_ll = llTex[rand_side];
        }
        // Keeps map and side different: for example map index 2 (id 3) and side index 1 (id 3)
        // move the side to index 2 (id 4); index 12 wraps to 0.
        if ( map_tex_ids[rand_map]== side_tex_ids[rand_side])
        {
            rand_side++;
            if(rand_side==12)
            {
                rand_side = 0;
            }
        }
        editor.SelectEnd();
        editor.ToChangeTex(0, 2);
        editor.ToChangeTex(1, map_tex_ids[rand_map]);
        editor.ToChangeTex(2, side_tex_ids[rand_side]);
        // llTex values 1 to 12 make slot 3 range from 16 to 27, and 16 when rand_ll stays 1.
        editor.ToChangeTex(3, rand_ll+15 );
    }

    /// <summary>
    /// Fisher-Yates shuffle on a copy, leaving the input unchanged. rng.Next(n--) picks k from 0 to
    /// n-1 before the decrement, then swaps it with the last unshuffled slot.
    /// </summary>
    private float[] Shuffle(float[] arr)
    {
        int n = arr.Length;
        float[] shuffled = new float[n];
        Array.Copy(arr, shuffled, n);
        System.Random rng = new System.Random();
        while (1 < n)
        {
            int k = rng.Next(n--);
            var temp = shuffled[n];
            shuffled[n] = shuffled[k];
            shuffled[k] = temp;
        }
        return shuffled;
    }
}
