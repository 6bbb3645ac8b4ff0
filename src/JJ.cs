// One park piece in the park JSON: a prefab id, b deploy id, c/d/e position, rotation, scale as "x,y,z",
// f/g/h/i bank, edge, rail and container material ids.
[System.Serializable]
public class JJ {
	public int a;
	public int b;
	public string c;
	public string d;
	public string e;
	public int f;
	public int g;
	public int h;
	public int i;
}
