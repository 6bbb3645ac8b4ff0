using System.IO;
using UnityEngine;

// On the main camera: takes the face and park pictures. Nothing renders here, so the file holds the camera's pose and the time.
public class PictureController : MonoBehaviour {
	public void TakeFace() {
		take("face.png");
	}

	public void TakePark() {
		take("park.png");
	}

	void take(string file) {
		File.WriteAllText(Path.Combine(Application.persistentDataPath, file),
			"camera " + transform.position + " " + transform.eulerAngles + " at " + System.DateTime.Now.ToString("o") + "\n");
	}
}
