using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

/* Question, animes and characters score system */
public class CharacterDataBase : MonoBehaviour
{
    public static int animechoisi;
    public static int characterchoisi;


    public static int nbrOfFail; // Number of fail (For ads);
    public static int nbrOfWin; // Number of sucess (For ads);
    /// <summary>
    /// Singleton that survives scene loads; every other script reads data and sounds through this
    /// one instance.
    /// </summary>
    public static CharacterDataBase instance = null;

    /// <summary>
    /// Default of 20 is only used the first time, before a "Hints" key exists in PlayerPrefs.
    /// </summary>
    public static int Hints = 20; // Number of hints
    public static string Language = "en"; // Default Language

    UnityEngine.Object[] myMusic; // get all music from "Music" Folder;
    /// <summary>
    /// Stays false for one second after a track starts, so Update does not start another one while
    /// isPlaying is still false.
    /// </summary>
    public static bool canchange = true; // for Audiosource for start;

    /// <summary>
    /// x and y bound a random threshold; an ad is tried once the win or fail counter reaches it,
    /// e.g. with 4 and 8 after somewhere between 4 and 8 answers.
    /// </summary>
    public Vector2 MinMaxPub = new Vector2(4, 8); // Max and min to make interstitial ad appear
    public AudioClip ClicSound; // Sound clic buttons;
    AudioSource audioSource;

    /// <summary>
    /// Stack of scene names: buttons push the current scene, Back() pops the latest.
    /// </summary>
    public static List<string> HistoriqueBack = new List<string>(); // Sort scene function back

    public List<AnimeInfo> Animes = new List<AnimeInfo>(); // all animes list
    public List<QuestionInfo> Questions = new List<QuestionInfo>(); // all Questions list

    private void Awake()
    {
        if(instance == null)
        {
            // Only the first instance is kept; copies from reloaded scenes destroy themselves so
            // music and state are not duplicated.
            instance = this;
            DontDestroyOnLoad(gameObject);
            audioSource = GetComponent<AudioSource>();
            myMusic = Resources.LoadAll("Music", typeof(AudioClip));
            PlayRandomMusic();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    void Start()
    {
        // Hints=Player Prefs Hints or default hints; clamp to 9999
        if (!PlayerPrefs.HasKey("Hints"))
        {
            PlayerPrefs.SetInt("Hints", Hints);
        }
        else
        {
            Hints = PlayerPrefs.GetInt("Hints");
        }
        // Keeps a stored value inside 0..9999, the same cap the game uses everywhere else.
        Hints = Mathf.Clamp(Hints, 0, 9999);
        // Language=Player Prefs Language or default Language
        if (!PlayerPrefs.HasKey("Language"))
        {
            PlayerPrefs.SetString("Language", Language);
        }
        else
        {
            Language = PlayerPrefs.GetString("Language");
        }
        // load found characters from Player Prefs, then nbr of Fails and win for interstitialAds
        nbrOfWin = 0;
        for (int i = 0; i < Animes.Count; i++)
        {
            for (int j = 0; j < Animes[i].Characters.Count; j++)
            {
                // The key is series name plus character name, so two characters with the same name
                // in one series share one saved flag.
                if (PlayerPrefs.HasKey(Animes[i].Name + Animes[i].Characters[j].CharacterName))
                {
                    // Boolean.Parse throws on any stored text other than "true" or "false" (any
                    // letter case).
                    Animes[i].Characters[j].Found = Boolean.Parse(PlayerPrefs.GetString(Animes[i].Name + Animes[i].Characters[j].CharacterName));
                }

            }

            CalculateAnimeFoundAmout(i);

        }
        // Counters are only written on quit, so after a crash they resume from the last saved run.
        nbrOfFail = PlayerPrefs.GetInt("NbrFail");
        nbrOfWin = PlayerPrefs.GetInt("NbrWin");



    }
    //coroutine to wait a second for changing music
    IEnumerator WaitToStart()
    {
        yield return new WaitForSeconds(1);
        canchange = true;
    }

    void Update()
    {
        // Starts a new random track when the current one ends, once the one second guard is over.
        if(!audioSource.isPlaying && canchange)
        {
            PlayRandomMusic();
        }
        // key back sort scene(You can add the back button here too)
        if (HistoriqueBack.Count > 0 && Input.GetKeyDown(KeyCode.Escape))
        {
           SceneManager.LoadScene(Back());
        }
    }
    public void ChangerScene(string SceneName)
    {
        SceneManager.LoadScene(SceneName);
    }
    // Calculate Anim founds for the progress bar
    public void CalculateAnimeFoundAmout(int AnimeId)
    {
        float amount = 0;
        for(int i = 0; i < Animes[AnimeId].Characters.Count;i++)
        {
            if (Animes[AnimeId].Characters[i].Found)
            {
                amount = amount + 1;
            }
        }
        // Fraction of found characters, e.g. 3 of 12 gives 0.25; a series with no characters gives
        // NaN from 0/0.
        Animes[AnimeId].FoundAmout = amount / Animes[AnimeId].Characters.Count;
    }
    // get a random music to play
    public void PlayRandomMusic()
    {
        // Random.Range with ints excludes the upper bound, so every index is valid; an empty Music
        // folder makes this throw.
        audioSource.clip = myMusic[UnityEngine.Random.Range(0, myMusic.Length)] as AudioClip;
        audioSource.Play();
        canchange = false;
        StartCoroutine(WaitToStart());

    }
    //Just click
    public void PlayClickSound()
    {
        audioSource.PlayOneShot(ClicSound);
    }
    //if the game is quit, it will save our scores
    private void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("NbrWin",nbrOfWin);
        PlayerPrefs.SetInt("NbrFail", nbrOfFail);
    }
    //add the scene name to History for the sort back function
    public void Add2Historique(string SceneName)
    {
        HistoriqueBack.Add(SceneName);
    }
    // return a string for the last scene where we was
    public string Back()
    {
        // Throws if the history is empty; callers must make sure something was pushed first.
        string Scene = HistoriqueBack[HistoriqueBack.Count - 1];
        HistoriqueBack.RemoveAt(HistoriqueBack.Count - 1);
        return Scene;
    }


}


[Serializable]
public class CharacterInfo
{
    public string CharacterName;
    public Sprite CharacterImage;
    public bool Found;
}
[Serializable]
public class AnimeInfo
{
    public string Name;
    public float FoundAmout;
    public List<CharacterInfo> Characters = new List<CharacterInfo>();
}
[Serializable]
public class QuestionInfo
{
    public string Question;
    public string Anime = string.Empty;
    public int RightAnswer;
    public bool TranslateAnswer;
    public List<string> Answers = new List<string>();
}
