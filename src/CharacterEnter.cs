/*
 * Guess screen for one character, picked by the anime and character indices held as statics on the
 * database object. On wake it shows the character's image, fills in the name if the character is
 * already found, and shows only the arrows that lead to an existing neighbour. A name typed
 * without regard to case marks the character found, earns a hint, saves both to player prefs,
 * updates the anime's found fraction and moves to the next character or back. Revealing a name
 * costs 8 hints, and the win and fail counters bring up interstitial ads after a random threshold.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
public class CharacterEnter : MonoBehaviour {

    public Image characterImage;
    public Button ButtonEnter;
    public InputField NameField;
    public Image Message;
    public Sprite FailImage;
    public Sprite succesImage;
    public Sprite HintImage;
    public Text HintsText;
    /// <summary>
    /// Shown by Awake only when the current index has a character before it.
    /// </summary>
    public GameObject L_CC;
    /// <summary>
    /// Shown by Awake only when the current index has a character after it.
    /// </summary>
    public GameObject R_CC;
    /// <summary>
    /// Fired with the "Show" trigger when a hint reveals the name.
    /// </summary>
    public Animator Anim;

    private void Awake()
    {
        Message.gameObject.SetActive(false);
        HintsText.text = CharacterDataBase.Hints.ToString();
        characterImage.sprite = CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters[CharacterDataBase.characterchoisi].CharacterImage;
        // A found character shows its name and locks the field and enter button, so it cannot be
        // entered again from this screen.
        if (CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters[CharacterDataBase.characterchoisi].Found)
        {
            NameField.text = CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters[CharacterDataBase.characterchoisi].CharacterName;
            NameField.interactable = false;
            ButtonEnter.interactable = false;
        }
        //Nav bar for choice next character or back
        if (CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters.Count == 1)
        {
            // Only one character, so neither neighbour exists.
            L_CC.SetActive(false);
            R_CC.SetActive(false);

        }
        else if (CharacterDataBase.characterchoisi == 0)
        {
            // First of several: only a next character exists.
            L_CC.SetActive(false);
            R_CC.SetActive(true);

        }
        else if (CharacterDataBase.characterchoisi == CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters.Count - 1)
        {
            // Last of several, e.g. index 4 of 5: only a previous character exists.
            L_CC.SetActive(true);
            R_CC.SetActive(false);
        }
        else
        {
            // Somewhere in the middle: both neighbours exist.
            L_CC.SetActive(true);
            R_CC.SetActive(true);
        }

    }

    // compare the input string with name of current character
    public void enterName()
    {
        // Both sides are lowercased, so "Naruto" and "naruto" match; spaces and every other
        // character must still match exactly.
        if (NameField.text.ToLower() == CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters[CharacterDataBase.characterchoisi].CharacterName.ToLower())
        {
            //set succes coutine and gain +1 hint for each right answer
            StartCoroutine(SetImage(succesImage));
            // The win counter feeds the ad check below and is reset here only when an ad is
            // actually shown.
            CharacterDataBase.nbrOfWin++;
            CharacterDataBase.Hints++;
            // Keeps hints within 0..9999, the same range the database applies when it loads them.
            CharacterDataBase.Hints = Mathf.Clamp(CharacterDataBase.Hints, 0, 9999);
            PlayerPrefs.SetInt("Hints", CharacterDataBase.Hints);

            // make the character like found in data base and save in playerprefs
            CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters[CharacterDataBase.characterchoisi].Found = true;
            // The prefs key is the anime name followed by the character name, with the value
            // "true"; the database reads it back with Boolean.Parse on start.
            PlayerPrefs.SetString(CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Name + CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters[CharacterDataBase.characterchoisi].CharacterName, "true");
            //one Anime in WhichCharacter pack is found so recalculate.
            CharacterDataBase.instance.CalculateAnimeFoundAmout(CharacterDataBase.animechoisi);
            // mini to maxi to get something diffrent From classic Game so place a random 
            if (Random.Range(CharacterDataBase.instance.MinMaxPub.x, CharacterDataBase.instance.MinMaxPub.y) <= CharacterDataBase.nbrOfWin)
            {
                // Random.Range on floats draws a new threshold between MinMaxPub.x and y on each
                // check; with 4 and 8, a draw of 5.3 needs at least 6 wins. Below the threshold,
                // or when no ad is ready, the counter keeps growing.
                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                    // Resetting after a shown ad starts the count toward the next one.
                    CharacterDataBase.nbrOfWin = 0;
                }
            }
            // load next character or back to select menu if out of the characters
            if (CharacterDataBase.characterchoisi + 1 < CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters.Count)
            {
                // Reloads this scene with the next index, so Awake builds the screen for the
                // following character.
                changeCharacter(true);
            }
            else
            {
                // After the last character, the most recent history entry is popped and loaded,
                // returning to the screen this one was entered from.
                CharacterDataBase.instance.ChangerScene(CharacterDataBase.instance.Back());
            }
        }
        else
        {
            StartCoroutine(SetImage(FailImage));
            // Each wrong guess counts toward the same kind of random threshold as wins, using its
            // own counter.
            CharacterDataBase.nbrOfFail++;
            // show interstitial ad
            if (Random.Range(CharacterDataBase.instance.MinMaxPub.x, CharacterDataBase.instance.MinMaxPub.y) <= CharacterDataBase.nbrOfFail)
            {
                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                    CharacterDataBase.nbrOfFail = 0;
                }
            }
        }


    }
    //change character for navbar buuton click
    public void changeCharacter(bool right)
    {
        // Each move changes the shared index and reloads the active scene, so Awake rebuilds the
        // screen for the new character; at either end nothing happens.
        if (right)
        {
            if (CharacterDataBase.characterchoisi < CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters.Count - 1)
            {
                CharacterDataBase.characterchoisi++;

                // No history entry is added, so going back still returns to the screen before the
                // first character shown.
                CharacterDataBase.instance.ChangerScene(SceneManager.GetActiveScene().name);
            }
        }
        else
        {
            if (CharacterDataBase.characterchoisi > 0)
            {
                CharacterDataBase.characterchoisi--;
                CharacterDataBase.instance.ChangerScene(SceneManager.GetActiveScene().name);
            }
        }
    }
    //coroutine + sprite of fail or sucess imageon the message
    IEnumerator SetImage(Sprite _Image)
    {
        // Shows the given sprite on the message image for one second, then hides it.
        Message.sprite = _Image;
        Message.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        Message.gameObject.SetActive(false);
    }
    public void OpenKeyBoard()
    {
        // open NativeKeyBoard for mobiles
        if (NameField.interactable)
        {
            // Opens only while the name field is still editable, that is before the character is
            // found or revealed.
            TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
        }
    }


    public void Help()
    {
        // Revealing a name costs 8 hints; with fewer, only the hint message is flashed.
        if (CharacterDataBase.Hints >= 8)
        {
            // remove 8 hints and show the name in text
            if (!CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters[CharacterDataBase.characterchoisi].Found)
            {
                // Reached only for characters not yet found, so a found one never costs hints.
                StartCoroutine(ShowName());
                // Hints are deducted and saved at once; only the label counts down, starting from
                // the old value, e.g. 20 down to 12, one step every 0.1 s.
                CharacterDataBase.Hints = CharacterDataBase.Hints - 8;
                PlayerPrefs.SetInt("Hints", CharacterDataBase.Hints);
                // Coroutine for animate Hints value
                StartCoroutine(HintsCalcule(8, false, CharacterDataBase.Hints + 8, 0.1f));
                // the character is no longer need to be find because already show the name
                CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters[CharacterDataBase.characterchoisi].Found = true;
                // Revealing counts as finding: the character is saved as found and the progress
                // fraction is recomputed, but no win or hint is earned.
                PlayerPrefs.SetString(CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Name + CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters[CharacterDataBase.characterchoisi].CharacterName, "true");
                CharacterDataBase.instance.CalculateAnimeFoundAmout(CharacterDataBase.animechoisi);
            }
        }
        else
        {
            StartCoroutine(SetImage(HintImage));
        }
    }
    // Simplest animation for text; it needs 2 int to make the count faster no time
    IEnumerator HintsCalcule(int nbrHints,bool plus,int initialHints,float speed)
    {
        // Shows initialHints, then moves the text by one nbrHints times, speed seconds apart,
        // reading the current text back each step; e.g. 8, false, 20, 0.1 ends at 12 after 0.8 s.
        HintsText.text = initialHints.ToString();
        for (int i =0;i<nbrHints;i++)
        {
            yield return new WaitForSeconds(speed);
            if (plus)
            {
                HintsText.text = (int.Parse(HintsText.text) + 1).ToString();
            }
            else
            {
                HintsText.text = (int.Parse(HintsText.text) - 1).ToString();
            }
        }
    }
    // activate the show name animation
    IEnumerator ShowName()
    {
        // Activates the animator's object if it is hidden, then fires the Show trigger.
        if (!Anim.gameObject.activeSelf) { Anim.gameObject.SetActive(true); }
        Anim.SetTrigger("Show");
        // Input is locked at once, so the name cannot be typed while it is being revealed.
        ButtonEnter.interactable = false;
        NameField.interactable = false;
        yield return new WaitForSeconds(0.5f);
        // The name is written into the field half a second after the trigger.
        NameField.text = CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters[CharacterDataBase.characterchoisi].CharacterName;
    }


}
