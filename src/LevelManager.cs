using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Level select of the pack that the start menu chose through LvlStartNumber and LvlEndNumber. Each
/// level button shows its 1-based number and, from "LvlsPrefs", '-' when locked or its best stars.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public Text[] levelTexts;
	int lvlStartNumber;
	string levelsPrefs;

	void Awake()
	{
		lvlStartNumber = PlayerPrefs.GetInt("LvlStartNumber");
		int lvlEndNumber = PlayerPrefs.GetInt("LvlEndNumber");
		levelsPrefs = PlayerPrefs.GetString("LvlsPrefs");
		for (int i = lvlStartNumber; i < lvlEndNumber; i++)
		{
			levelTexts[i - lvlStartNumber].text = (i + 1) + (levelsPrefs[i] == '-' ? " -" : " " + levelsPrefs[i] + " stars");
		}
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.Android) { if (Input.GetKeyDown(KeyCode.Escape)) { SceneManager.LoadScene("Start"); return; } }
	}

	/// <summary>
	/// levelInPack is the button's 1-based place in the pack. A locked level does nothing.
	/// </summary>
	public void ButtonLevel(int levelInPack)
	{
		ClickSound();
		int lvl = lvlStartNumber + levelInPack - 1;
		if (levelsPrefs[lvl] != '-')
		{
			PlayerPrefs.SetInt("posLvl", lvl);
			SceneManager.LoadScene("MainScene");
		}
	}

	public void ButtonGoToHomeScene()
	{
		ClickSound();
		SceneManager.LoadScene("Start");
	}

	void ClickSound()
	{
		if (SoundManager.instance != null)
		{
			SoundManager.instance.Play("click", 0.55f, 1);
		}
	}
}
