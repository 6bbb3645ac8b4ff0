/*
 * Controls the start screen: Start restores the saved music choice, and the button handlers load
 * scene 1, show or hide the settings panel and switch music. The PlayerPrefs key "music" stores 0
 * for on and 1 for off, and an unset key reads 0, so music plays by default.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    public GameObject settingPanel;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("music") == 0)
        {
            AudioListener.pause = false;
        }
        else
        {
            AudioListener.pause = true;
        }
    }

    public void Load()
    {
        SceneManager.LoadScene(1);
    }

    public void OpenSetting()
    {
        settingPanel.SetActive(true);

        // Opening the settings panel also calls ChaPing on the current Android activity.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ChaPing");
            }
        }
    }

    public void CloseSetting()
    {
        settingPanel.SetActive(false);
    }

    public void MusicOn()
    {
        PlayerPrefs.SetInt("music", 0);
        AudioListener.pause = false;
    }

    public void MusicOff()
    {
        PlayerPrefs.SetInt("music", 1);
        AudioListener.pause = true;
    }
}
