// One park piece as the editor's undo/redo and save lists keep it; material ids are -1 until set.
using UnityEngine;

public class Jib {
	public int idDeploy;
	public int idPrefab;
	public Vector3 pos;
	public Vector3 rot;
	public Vector3 sca;
	public int idMatBank = -1;
	public int idMatEdge = -1;
	public int idMatRail = -1;
	public int idMatContainer = -1;

	public Jib Copy() {
		return (Jib)MemberwiseClone();
	}
}
