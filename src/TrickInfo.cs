/*
 * Holds one trick's fixed data (id, star rating, category, score, display name and animation
 * name), all set once through the constructor; GetTypeText reduces the category to a short label.
 */
using UnityEngine;

public class TrickInfo {

    public int ID;
    public int Star;

    public TrickType Type;
    public int Score;
    public string Name;
    public string MotionName;

    public TrickInfo(int id, int star, TrickType type, int score, string name, string motion)
    {
        ID = id;
        Star = star;
        Type = type;
        Score = score;
        Name = name;
        MotionName = motion;
    }

    public enum TrickType
    {
        FLIP =0,
        GRAB =1,
        ONEFOOT=2,
        NOLLIE =3,
        GRIND = 4,
        OTHER = 5,
    }

    /// <summary>
    /// FLIP and OTHER both fall through to "F"; GRIND is the only two-letter label, "GS".
    /// </summary>
    public string GetTypeText()
    {
        if (Type == TrickType.GRAB)
        {
            return "G";
        }
        else if (Type == TrickType.ONEFOOT)
        {
            return "O";
        }
        else if (Type == TrickType.NOLLIE)
        {
            return "N";
        }
        else if (Type == TrickType.GRIND)
        {
            return "GS";
        }
        else
        {
            return "F";
        }
    }

}
