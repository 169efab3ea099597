/*
 * Optionally wipes saved prefs, then sets the home flag and loads the saved level's scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoaderScript : MonoBehaviour
{
    public bool resetPlayerPrefs;

    void Awake()
    {
        if (resetPlayerPrefs)
        {
            PlayerPrefs.DeleteAll();
        }
    }

    void Start()
    {
        PlayerPrefs.SetInt("home", 1);
        // With no saved level this loads "Level1"; a saved 3 loads "Level3".
        SceneManager.LoadScene("Level" + PlayerPrefs.GetInt("currentLevel", 1));
    }
}
