/*
 * Drives the settings screen: a volume slider, a music-change button, overall progress and a game
 * reset. Start reads the music volume into the slider on this object and computes the share of
 * found characters across all animes. ResetButton clears saved data and in-memory progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour {

    public GameObject ResetScreen;
    public Image animeProg;
    public Text animProgText;
    private int nbrOfFind = 0;
    private int nbrCharacter = 0;
    // Use this for initialization
    void Start () {
        GetComponent<Slider>().value = FindObjectOfType<CharacterDataBase>().GetComponent<AudioSource>().volume;
        for (int i = 0; i < CharacterDataBase.instance.Animes.Count; i++)
        {
            for (int j = 0; j < CharacterDataBase.instance.Animes[i].Characters.Count; j++)
            {
                nbrCharacter++;
                if (CharacterDataBase.instance.Animes[i].Characters[j].Found)
                {
                    nbrOfFind++;
                }
            }
        }
        // Example: 30 found of 120 gives 0.25, shown as "25%"; flooring means the text reaches
        // 100% only when every character is found.
        animeProg.fillAmount = (float)nbrOfFind / nbrCharacter;
        animProgText.text = Mathf.FloorToInt(animeProg.fillAmount * 100f).ToString() + "%";
        ResetScreen.SetActive(false);
    }
	
    public void changeMusic()
    {
        if (CharacterDataBase.canchange)
        {
            CharacterDataBase.instance.PlayRandomMusic();
        }
    }

    public void Reset_Game()
    {
        ResetScreen.SetActive(true);
    }

    public void ResetButton(bool reset)
    {
        if (reset)
        {
            // DeleteAll removes every saved key, so found flags are also cleared in memory and
            // hints are written again below.
            PlayerPrefs.DeleteAll();
            for (int i = 0; i < CharacterDataBase.instance.Animes.Count; i++)
            {
                CharacterDataBase.instance.Animes[i].FoundAmout = 0f;
                for (int j = 0; j < CharacterDataBase.instance.Animes[i].Characters.Count; j++)
                {
                    CharacterDataBase.instance.Animes[i].Characters[j].Found = false;
                }
            }
            // A reset starts the player with 20 hints.
            CharacterDataBase.Hints = 20;
            PlayerPrefs.SetInt("Hints", CharacterDataBase.Hints);
            animeProg.fillAmount = 0f;
            animProgText.text = "0%";
        }
        ResetScreen.SetActive(false);
    }
}
