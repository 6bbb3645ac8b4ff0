using System.IO;
using UnityEngine;

// On the main camera: takes the face and park pictures, the camera rendered into a texture and saved as PNG.
public class PictureController : MonoBehaviour {
	public void TakeFace() {
		take("face.png", 256, 256);
	}

	public void TakePark() {
		take("park.png", 512, 288);
	}

	void take(string file, int width, int height) {
		Camera cam = GetComponent<Camera>();
		RenderTexture rt = new RenderTexture(width, height, 24);
		cam.targetTexture = rt;
		cam.Render();
		RenderTexture.active = rt;
		Texture2D tex = new Texture2D(width, height);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		cam.targetTexture = null;
		RenderTexture.active = null;
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, file), tex.EncodeToPNG());
		Destroy(rt);
		Destroy(tex);
	}
}
