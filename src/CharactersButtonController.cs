/*
 * Builds the character grid for the chosen anime: one prefab button per character, showing its
 * image and carrying its index. The first child's image is tinted green for a found character and
 * red otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
public class CharactersButtonController : MonoBehaviour
{
    public GameObject PrefabButton;
    private void Start()
    {
        if (CharacterDataBase.instance.Animes.Count > 0)
        {
            for (int i = 0; i < CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters.Count; i++)
            {
                GameObject g = Instantiate(PrefabButton, transform);
                g.GetComponent<Image>().sprite = CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters[i].CharacterImage;
                // The character button stores this index as the chosen character when clicked.
                g.GetComponent<CharacterButton>().CharacterId = i;
                if (CharacterDataBase.instance.Animes[CharacterDataBase.animechoisi].Characters[i].Found)
                {
                    g.transform.GetChild(0).GetComponent<Image>().color = Color.green; // show the character if found in the pic
                }
                else
                {
                    g.transform.GetChild(0).GetComponent<Image>().color = Color.red;
                }
            }
        }
    }


}
