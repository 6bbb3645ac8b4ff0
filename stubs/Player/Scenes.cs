// Stands in for the Splash, ZDBExample and MaxRecordTest scenes (Unity scene files): placeholders wired as their inspectors would.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Scenes
{
	// Title: a canvas with Splash, its buttons and the (hidden) settings panel with a close button.
	public static void Splash()
	{
		var canvas = Ui("Canvas", null);
		var splash = canvas.AddComponent<Splash>();
		Btn("Start", canvas, "Start", splash.Load);
		Btn("Setting", canvas, "Setting", splash.OpenSetting);
		Btn("MusicOn", canvas, "Music On", splash.MusicOn);
		Btn("MusicOff", canvas, "Music Off", splash.MusicOff);
		var panel = Ui("settingPanel", canvas.transform);
		Label(Ui("Text", panel.transform), "Settings");
		Btn("Close", panel, "Close", splash.CloseSetting);
		panel.SetActive(false);
		splash.settingPanel = panel;
	}

	public static void ZDBExample()
	{
		new GameObject("ZDBExample").AddComponent<ZDBExample>();
	}

	public static void MaxRecordTest()
	{
		new GameObject("MaxRecordTest").AddComponent<MaxRecordTest>();
	}

	static GameObject Ui(string name, Transform parent)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	static void Label(GameObject go, string text)
	{
		go.AddComponent<Text>().text = text;
	}

	static void Btn(string name, GameObject parent, string text, UnityAction act)
	{
		var go = Ui(name, parent.transform);
		go.AddComponent<Image>();
		go.AddComponent<Button>().onClick.AddListener(act);
		Label(Ui("Text", go.transform), text);
	}
}
