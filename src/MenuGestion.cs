/*
 * Handlers shared by the menu scenes: navigation that records history, going back, choosing an
 * anime, music volume, rewarded ads and quitting. With ThisScene set, it keeps a hints label
 * matched to the stored hint count every frame. Taps on freeHints less than half a second apart
 * are counted, and ten such taps set hints to 9999. A fully watched rewarded video adds 4 hints,
 * and an unready or failed ad flashes the error object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.Collections;
public class MenuGestion : MonoBehaviour
{
    public GameObject ErrorAds;

    public Text HintsText;
    public bool ThisScene; // false for First scene , true for Second scene (With hintsText)
    int nbrclick; //nbr of clic for Appear 9999 hints;
    float nextclick;//time for clic(first scene)
    private void Start()
    {

        if (ThisScene)
        {
            HintsText.text = CharacterDataBase.Hints.ToString();
        }
        if (ErrorAds != null)
        {
            ErrorAds.SetActive(false);
        }
        


    }
    void Update()
    {

        if (ThisScene)
        {

            // Once ten quick taps are counted, hints are set to 9999 and saved each frame until
            // the tap count resets.
            if (nbrclick >= 10)
            {
                CharacterDataBase.Hints = 9999;
                CharacterDataBase.Hints = Mathf.Clamp(CharacterDataBase.Hints, 0, 9999);
                PlayerPrefs.SetInt("Hints", CharacterDataBase.Hints);
            }
            // nextclick is half a second after the latest tap; once it passes, the count drops to
            // 0, so taps must come less than half a second apart.
            if (Time.time > nextclick)
            {
                nbrclick = 0;
            }
            // Parses the label each frame and rewrites it only when it differs, so changes made
            // elsewhere, such as the ad reward, show up here.
            if (CharacterDataBase.Hints != int.Parse(HintsText.text))
            {
                HintsText.text = CharacterDataBase.Hints.ToString();
            }

        }
    }
    public void freeHints()
    {
        nextclick = Time.time + 0.5f;
        nbrclick = nbrclick + 1;

    }

    // go next scene for buttons
    public void Button_Click(string SceneName)
    {
        CharacterDataBase.instance.PlayClickSound();
        // The current scene is pushed first so Back_Click and the Escape key can return to it.
        CharacterDataBase.instance.Add2Historique(SceneManager.GetActiveScene().name);
        SceneManager.LoadScene(SceneName);
    }

    // for back buttons
    public void Back_Click()
    {
        CharacterDataBase.instance.PlayClickSound();
        // Pops the most recent history entry and loads it, so the history must not be empty here.
        SceneManager.LoadScene(CharacterDataBase.instance.Back());
    }
    // set Anime with id
    public void Anime_Name_Click(int animeID)
    {
        CharacterDataBase.animechoisi = animeID;
    }
    
    // Change the audiosouruce volume while the slider in value changed in sliderVolume
    public void Change_Volume(Slider sliderVolume)
    {
        // The volume goes to the database object's AudioSource, which plays the music and click
        // sounds and persists across scenes.
        FindObjectOfType<CharacterDataBase>().GetComponent<AudioSource>().volume = sliderVolume.value;
        // The image found at child 2, then 0, then 0 of the slider takes the slider value as its
        // fill amount.
        sliderVolume.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = sliderVolume.value;
    }
    //Show rewardAds to earn 4 hints
    public void ShowRewardedAd()
    {
        CharacterDataBase.instance.PlayClickSound();
        // The ad is shown only once the "rewardedVideo" placement is ready; otherwise the error
        // message is flashed instead.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // HandleShowResult receives the outcome when the ad closes.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            StartCoroutine(ErrorMsg());
        }
    }
    // For reward Ads
        private void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                   
                    // Only a fully watched ad pays 4 hints, which are saved at once.
                    CharacterDataBase.Hints = CharacterDataBase.Hints + 4;
                    PlayerPrefs.SetInt("Hints", CharacterDataBase.Hints);
                    
                    break;
                case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
                case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                // A failed ad shows the same error as an unready one, while a skipped ad gives
                // nothing.
                StartCoroutine(ErrorMsg());
                break;
            }
        }
    // Error animation if no rewardAds
        IEnumerator ErrorMsg()
        {
            // Shows the error object, fires its NoAds trigger and hides it again after one second.
            ErrorAds.SetActive(true);
            ErrorAds.GetComponent<Animator>().SetTrigger("NoAds");
            yield return new WaitForSeconds(1);
            ErrorAds.SetActive(false);
        }
    
    public void Exit()
    {
        Application.Quit();
    }

}
