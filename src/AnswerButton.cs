/*
 * Quiz answer button: reports whether its Id equals the expected answer index.
 */
using UnityEngine;
public class AnswerButton : MonoBehaviour
{
    public int Id;
    public void Answer()
    {
        CharacterDataBase.instance.PlayClickSound();
        QuestionsManager.instance.AnswerCheck(Id == QuestionsManager.instance.AnswerId);
    }
}
