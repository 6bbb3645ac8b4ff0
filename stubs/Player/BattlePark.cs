// Stands in for the BattlePark scene (Unity scene file): placeholder for a later issue.
static class BattlePark
{
	public static void Build() { }
}
