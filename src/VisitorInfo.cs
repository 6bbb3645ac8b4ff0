/*
 * Plain record of one park visitor's name, wear, trick, EX, visit time and open flag.
 */
using System;

public class VisitorInfo
{
    public string VisitorName;
    public string VisitorDisplayName;
    public string VisitorWear;
    public string VisitorTrick;
    public int Ex;
    public string VisitTime;
    public bool IsOpen;

    public VisitorInfo(string uname, string dname, string wear, string trick, int ex, string t, bool op)
    {
        this.VisitorName = uname;
        this.VisitorDisplayName = dname;
        this.VisitorWear = wear;
        this.VisitorTrick = trick;
        this.Ex = ex;
        // The time string is normalised through DateTime.Parse, and an unparsable value throws
        // FormatException here.
        this.VisitTime = DateTime.Parse(t).ToString();
        this.IsOpen = op;
    }
}
