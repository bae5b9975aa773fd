/*
 * Character grid button: a click stores its character index and the current scene for going back,
 * then loads the named scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class CharacterButton : MonoBehaviour
{
    [HideInInspector]
    public int CharacterId;
    public void loadCharacter(string SceneName)
    {
        CharacterDataBase.instance.PlayClickSound();
        CharacterDataBase.characterchoisi = CharacterId;
        CharacterDataBase.instance.Add2Historique(SceneManager.GetActiveScene().name);
        SceneManager.LoadScene(SceneName);
    }
}
