/*
 * Holds one bot's name, display name, wear, trick and class strings as given; an empty class
 * becomes "N", while a null class is kept.
 */
using UnityEngine;

public class BotInfo
{
    public string UserName;
    public string UserDisplayName;
    public string StrWear;
    public string StrTrick;
    public string Class;

    public BotInfo(string n,string d,string w, string t,string c)
    {
        UserName = n;
        UserDisplayName = d;
        StrWear = w;
        StrTrick = t;
        Class = c;
        if(Class == string.Empty)
        {
            Class = "N";
        }
    }

}
