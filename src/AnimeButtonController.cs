/*
 * Fills its own transform with one prefab button per anime, labelled with the anime's name.
 */
using UnityEngine;
public class AnimeButtonController : MonoBehaviour
{
    public GameObject PrefabButton;
    private void Start()
    {
        if (CharacterDataBase.instance.Animes.Count > 0)
        {
            for (int i = 0; i < CharacterDataBase.instance.Animes.Count; i++)
            {
                GameObject g = Instantiate(PrefabButton, transform);
                // Index i is the value the button later writes as the chosen anime.
                g.GetComponent<AnimeButton>().animeId = i;
                g.GetComponent<AnimeButton>().ButtonText.text = CharacterDataBase.instance.Animes[i].Name;
            }
        }
    }


}
