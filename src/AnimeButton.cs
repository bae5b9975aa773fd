/*
 * Menu button for one anime: its bar shows the anime's found fraction, and a click stores the
 * anime index and the current scene for going back, then loads the named scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class AnimeButton : MonoBehaviour
{
    public Text ButtonText;
    public Image ProgressBar;
    [HideInInspector]
    public int animeId;

    private void Start()
    {
        ProgressBar.fillAmount = CharacterDataBase.instance.Animes[animeId].FoundAmout;
    }
    public void loadAnime(string SceneName)
    {
        CharacterDataBase.instance.PlayClickSound();
        CharacterDataBase.animechoisi = animeId;
        CharacterDataBase.instance.Add2Historique(SceneManager.GetActiveScene().name);
        SceneManager.LoadScene(SceneName);
    }
}
