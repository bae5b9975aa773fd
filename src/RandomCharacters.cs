/*
 * Runs a name-guessing game over every character of every anime: one random character's image is
 * shown and the player types its name. Start flattens the database into AllCharacters. Enter and
 * Help remove the current character and pick another, so each appears at most once. Clearing the
 * list awards 16 hints and leaves the scene. Counters of correct and failed guesses decide when
 * bonus hints and ads are given.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class RandomCharacters : MonoBehaviour
{
    public Image CharacterImage;
    public InputField NameField;
    public Text HintsText;
    public Image Message;
    public Sprite FailImage;
    public Sprite succesImage;
    public Sprite HintImage;
    /// <summary>
    /// Correct guesses and skips since the last bonus; Enter adds 4 hints at 15.
    /// </summary>
    private int nbrWin;
    /// <summary>
    /// Wrong guesses since the last ad shown.
    /// </summary>
    private int nbrFail;
    /// <summary>
    /// Index in AllCharacters of the character on screen.
    /// </summary>
    private int RandomNum;
    List<CharacterInfo> AllCharacters = new List<CharacterInfo>();
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < CharacterDataBase.instance.Animes.Count; i++)
        {
            for (int j = 0; j < CharacterDataBase.instance.Animes[i].Characters.Count; j++)
            {
                AllCharacters.Add(CharacterDataBase.instance.Animes[i].Characters[j]);
            }
        }
        // Requires at least one character; integer Random.Range never returns Count.
        RandomNum = Random.Range(0, AllCharacters.Count);
        CharacterImage.sprite = AllCharacters[RandomNum].CharacterImage;
        HintsText.text = CharacterDataBase.Hints.ToString();
        Message.gameObject.SetActive(false);
    }

    public void Enter()
    {
        // Case-insensitive exact match; spacing and spelling must match.
        if (NameField.text.ToLower() == AllCharacters[RandomNum].CharacterName.ToLower())
        {
            StartCoroutine(SetImage(succesImage));
            AllCharacters.RemoveAt(RandomNum);
            if (AllCharacters.Count <= 0)
            {
                CharacterDataBase.Hints += 16;
                CharacterDataBase.Hints = Mathf.Clamp(CharacterDataBase.Hints, 0, 9999);
                PlayerPrefs.SetInt("Hints", CharacterDataBase.Hints);
                CharacterDataBase.instance.ChangerScene(CharacterDataBase.instance.Back());
            }
            else
            {
                NameField.text = string.Empty;
                nbrWin++;
                RandomNum = Random.Range(0, AllCharacters.Count);
                CharacterImage.sprite = AllCharacters[RandomNum].CharacterImage;
                // Example: the fifteenth correct guess since the last bonus adds 4 hints, shows an
                // ad if one is ready, and resets the count.
                if (nbrWin >= 15)
                {
                    CharacterDataBase.Hints += 4;
                    PlayerPrefs.SetInt("Hints", CharacterDataBase.Hints);
                    HintsText.text = CharacterDataBase.Hints.ToString();
                    if (Advertisement.IsReady())
                    {
                        Advertisement.Show();
                    }
                    nbrWin = 0;
                }
            }
        }
        else
        {
            StartCoroutine(SetImage(FailImage));
            nbrFail++;
            // Aims for an ad every 10 wrong guesses, but the count resets only when an ad is
            // actually shown.
            if (nbrFail >= 10 && Advertisement.IsReady())
            {
                Advertisement.Show();
                nbrFail = 0;
            }
        }
    }

    /// <summary>
    /// Shows the result sprite for one second.
    /// </summary>
    IEnumerator SetImage(Sprite _Image)
    {
        Message.sprite = _Image;
        Message.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        Message.gameObject.SetActive(false);
    }

    public void OpenKeyBoard()
    {
        TouchScreenKeyboard.Open(string.Empty);
    }

    /// <summary>
    /// Spends 4 hints to skip the current character; it counts toward nbrWin like a correct guess,
    /// but the 15-win bonus is only checked in Enter.
    /// </summary>
    public void Help()
    {
        if (CharacterDataBase.Hints >= 4)
        {
            CharacterDataBase.Hints -= 4;
            CharacterDataBase.Hints = Mathf.Clamp(CharacterDataBase.Hints, 0, 9999);
            PlayerPrefs.SetInt("Hints", CharacterDataBase.Hints);
            AllCharacters.RemoveAt(RandomNum);
            if (AllCharacters.Count <= 0)
            {
                CharacterDataBase.Hints += 16;
                PlayerPrefs.SetInt("Hints", CharacterDataBase.Hints);
                CharacterDataBase.instance.ChangerScene(CharacterDataBase.instance.Back());
            }
            else
            {
                HintsText.text = CharacterDataBase.Hints.ToString();
                NameField.text = string.Empty;
                nbrWin++;
                RandomNum = Random.Range(0, AllCharacters.Count);
                CharacterImage.sprite = AllCharacters[RandomNum].CharacterImage;
            }
        }
        else
        {
            StartCoroutine(SetImage(HintImage));
        }
    }
}
