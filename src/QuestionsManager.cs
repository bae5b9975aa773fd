/*
 * Runs a quiz scene. It copies the question list from CharacterDataBase, shows one random question
 * at a time with its answer buttons, scores each answer, and leaves the scene when health runs out
 * or no questions remain. Awake starts the translator and the NextQuestion coroutine, and answer
 * buttons and Help call back in. CanClick blocks input from the moment an answer is taken until
 * the next question is fully shown. When a non-English language is chosen and the language list
 * has loaded, question and answer texts go to Translator one at a time, and coroutines wait on the
 * static IsWaiting flag that Translator clears in its callbacks. Hints and the ad counter live in
 * CharacterDataBase, and hints are saved to PlayerPrefs on each change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class QuestionsManager : MonoBehaviour
{
    [SerializeField] private Text QuestionAnime;
    [SerializeField] private Text Question;
    [SerializeField] private GameObject AnswerPref;
    [SerializeField] private GameObject FeedBackAnswer;
    [SerializeField] private GameObject Transition;
    [SerializeField] private GameObject LanguageChange;
    [SerializeField] private Text Language;
    [SerializeField] private Text CurrentLanguage;
    [SerializeField] private Dropdown LanguageList;
    [SerializeField] private Text HintsText;
    [SerializeField] private Text HealthText;
    /// <summary>
    /// Lives left in this round; each wrong answer takes one, and reaching zero ends the scene.
    /// </summary>
    private int Health = 3;
    /// <summary>
    /// False while an answer or skip is being processed and the next question is loading;
    /// AnswerCheck and Help ignore input until NextQuestion sets it back.
    /// </summary>
    private bool CanClick = true;
    /// <summary>
    /// Working copy of the questions; answered or skipped ones are removed, so each question
    /// appears at most once per round.
    /// </summary>
    private List<QuestionInfo> QuestionsList;
    /// <summary>
    /// Index into QuestionsList of the question on screen, not a question identifier; the next
    /// NextQuestion call removes this index before picking again.
    /// </summary>
    public int QuestionId;
    public int AnswerId;
    public static QuestionsManager instance;
    private Translator translate;
    /// <summary>
    /// Set by Translator.Translate and cleared by its success or failure callback; coroutines poll
    /// it so one translation finishes before the single response field is retargeted.
    /// </summary>
    public static bool IsWaiting;
    /// <summary>
    /// True only after the language list has loaded; every translation and Arabic-display check
    /// here requires it.
    /// </summary>
    public static bool IsLoaded;
    /// <summary>
    /// True while the language list request is pending; the first NextQuestion waits on it.
    /// </summary>
    public static bool IsLoading;


    private void Awake()
    {
        instance = this;
        // A copy, so removing questions here leaves the database's list intact.
        QuestionsList = new List<QuestionInfo>(CharacterDataBase.instance.Questions);
        HintsText.text = CharacterDataBase.Hints.ToString();
        CurrentLanguage.text = CharacterDataBase.Language;
        translate = GetComponent<Translator>();
        // The translator writes results into whichever Text is set here; Question is the default
        // target that other steps restore after borrowing it.
        translate.ResponseTextField = Question;
        translate.ResponseDropDownList = LanguageList;
        // Initialisation creates the client that AllLanguage uses, and AllLanguage sets IsLoading
        // before the coroutine below checks it.
        translate.Initialisation();
        translate.AllLanguage();
        Health = 3;
        HealthText.text = Health.ToString();
        FeedBackAnswer.SetActive(false);
        Transition.SetActive(false);
        LanguageChange.SetActive(false);
        CanClick = true;
        IsWaiting = false;
        // Load true shows the first question without removing one and builds the answer buttons.
        StartCoroutine(NextQuestion(true));
    }

    /// <summary>
    /// Receives whether the chosen answer was right; a right answer rewards a hint, a wrong one
    /// costs a life.
    /// </summary>
    public void AnswerCheck(bool Answer)
    {
        if (CanClick)
        {
            // Locks input immediately so a second tap during feedback and loading cannot score
            // twice.
            CanClick = false;
            if (Answer)
            {
                CharacterDataBase.nbrOfWin++;
                CharacterDataBase.Hints++;
                // Hints stay within 0 to 9999 and are saved so they persist across sessions.
                CharacterDataBase.Hints = Mathf.Clamp(CharacterDataBase.Hints, 0, 9999);
                PlayerPrefs.SetInt("Hints", CharacterDataBase.Hints);
                HintsText.text = CharacterDataBase.Hints.ToString();
                // The win count is compared to a fresh random draw from MinMaxPub each time; for
                // example, a draw of 5 shows an ad once 5 wins have accumulated, if an ad is
                // ready, and the count restarts.
                if (Random.Range(CharacterDataBase.instance.MinMaxPub.x, CharacterDataBase.instance.MinMaxPub.y) <= CharacterDataBase.nbrOfWin && Advertisement.IsReady())
                {
                    Advertisement.Show();
                    CharacterDataBase.nbrOfWin = 0;
                }
                StartCoroutine(ChangeMessage("GREAT ANSWER", new Color(0f / 255f, 166f / 255f, 82f / 255f)));
                StartCoroutine(NextQuestion(false));
            }
            else
            {
                Health--;
                HealthText.text = Health.ToString();
                StartCoroutine(ChangeMessage("BAD ANSWER", new Color(239f / 255f, 28f / 255f, 35f / 255f)));
                // Example: starting at 3, the third wrong answer brings health to 0 and returns to
                // the previous scene instead of loading another question.
                if (Health > 0)
                {


                    StartCoroutine(NextQuestion(false));
                }
                else
                {
                    CharacterDataBase.instance.ChangerScene(CharacterDataBase.instance.Back());
                }
            }
        }
    }

    /// <summary>
    /// Shows the feedback banner with the given text and colour for half a second; it runs
    /// alongside NextQuestion.
    /// </summary>
    private IEnumerator ChangeMessage(string _Message, Color _colour)
    {
        FeedBackAnswer.GetComponentInChildren<Text>().text = _Message;
        FeedBackAnswer.GetComponent<Image>().color = _colour;
        FeedBackAnswer.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        FeedBackAnswer.SetActive(false);
    }

    /// <summary>
    /// Load is true only for the call from Awake: nothing is removed, the delay is skipped and
    /// answer buttons are instantiated. Later calls remove the answered question and relabel the
    /// existing buttons.
    /// </summary>
    private IEnumerator NextQuestion(bool Load)
    {
        if (!Load)
        {
            // Removes the question just answered or skipped, using the index chosen on the
            // previous call.
            QuestionsList.RemoveAt(QuestionId);
        }
        if (QuestionsList.Count > 0)
        {
            if (!Load)
            {
                // Lets the feedback banner show before the transition cover appears.
                yield return new WaitForSeconds(.5f);
            }
            Transition.SetActive(true);
            if (Load)
            {
                // The first question waits for the language list so IsLoaded holds its result
                // before any translation check.
                yield return new WaitUntil(() => IsLoading == false);
            }
            // Integer Random.Range excludes the upper bound, so the index is valid for the
            // non-empty list.
            QuestionId = Random.Range(0, QuestionsList.Count);
            AnswerId = QuestionsList[QuestionId].RightAnswer;
            QuestionAnime.text = QuestionsList[QuestionId].Anime;
            if (CharacterDataBase.Language.ToLower() == "ar" && IsLoaded)
            {
                Question.GetComponent<ArabicText>().enabled = true;
            }
            else
            {
                Question.GetComponent<ArabicText>().enabled = false;
            }
            // The English text is shown first; if translation runs, its callback overwrites it.
            Question.text = QuestionsList[QuestionId].Question;
            if (CharacterDataBase.Language.ToLower() != "en" && IsLoaded)
            {
                translate.Translate(QuestionsList[QuestionId].Question);
                // Waits for the reply because the translator has only one target field.
                yield return new WaitUntil(() => IsWaiting == false);
            }
            if (Load)
            {
                if (CharacterDataBase.Language.ToLower() == "ar" && IsLoaded)
                {
                    Language.GetComponent<ArabicText>().enabled = true;
                }
                else
                {
                    Language.GetComponent<ArabicText>().enabled = false;
                }
                Language.text = "Language";
                if (CharacterDataBase.Language.ToLower() != "en" && IsLoaded)
                {
                    // Borrows the translator's target for the label and restores Question only
                    // after the result arrives; restoring earlier would send the result to the
                    // wrong field.
                    translate.ResponseTextField = Language;
                    translate.Translate("Language");
                    yield return new WaitUntil(() => IsWaiting == false);
                    translate.ResponseTextField = Question;
                }
                // One button per answer of the first question; each gets its answer index in Id.
                for (int i = 0; i < QuestionsList[QuestionId].Answers.Count; i++)
                {
                    GameObject newQuestion = Instantiate(AnswerPref, transform);
                    newQuestion.GetComponent<AnswerButton>().Id = i;
                    newQuestion.GetComponentInChildren<ArabicText>().enabled = false;
                    newQuestion.GetComponentInChildren<Text>().text = QuestionsList[QuestionId].Answers[i];
                    if (QuestionsList[QuestionId].TranslateAnswer)
                    {
                        if (CharacterDataBase.Language.ToLower() == "ar" && IsLoaded)
                        {
                            newQuestion.GetComponentInChildren<ArabicText>().enabled = true;
                        }
                        if (CharacterDataBase.Language.ToLower() != "en" && IsLoaded)
                        {
                            translate.ResponseTextField = newQuestion.GetComponentInChildren<Text>();
                            translate.Translate(QuestionsList[QuestionId].Answers[i]);
                            yield return new WaitUntil(() => IsWaiting == false);
                            translate.ResponseTextField = Question;
                        }
                    }
                }
            }
            else
            {
                // Reuses the buttons built on the first call. Every child of this object is
                // treated as an answer button and indexes the current question's answers, so each
                // question needs at least as many answers as there are children.
                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform child = transform.GetChild(i);
                    // Arabic display is reset first so a button does not keep it from a previous
                    // translated question.
                    child.GetComponentInChildren<ArabicText>().enabled = false;
                    child.GetComponentInChildren<Text>().text = QuestionsList[QuestionId].Answers[i];
                    if (QuestionsList[QuestionId].TranslateAnswer)
                    {
                        if (CharacterDataBase.Language.ToLower() == "ar" && IsLoaded)
                        {
                            child.GetComponentInChildren<ArabicText>().enabled = true;
                        }
                        if (CharacterDataBase.Language.ToLower() != "en" && IsLoaded)
                        {
                            translate.ResponseTextField = child.GetComponentInChildren<Text>();
                            translate.Translate(QuestionsList[QuestionId].Answers[i]);
                            yield return new WaitUntil(() => IsWaiting == false);
                            translate.ResponseTextField = Question;
                        }

                    }
                }
            }
            // Short pause before removing the cover and re-enabling input.
            yield return new WaitForSeconds(0.1f);
            Transition.SetActive(false);
            CanClick = true;
        }
        else
        {
            // Empty list: finishing all questions by answering or skipping grants one more hint
            // and may show an ad; on the first call, with no questions at all, the scene simply
            // exits.
            if (!Load)
            {
                CharacterDataBase.Hints++;
                CharacterDataBase.Hints = Mathf.Clamp(CharacterDataBase.Hints, 0, 9999);
                PlayerPrefs.SetInt("Hints", CharacterDataBase.Hints);
                if (Random.Range(CharacterDataBase.instance.MinMaxPub.x, CharacterDataBase.instance.MinMaxPub.y) <= CharacterDataBase.nbrOfWin && Advertisement.IsReady())
                {
                    Advertisement.Show();
                    CharacterDataBase.nbrOfWin = 0;
                }
            }
            CharacterDataBase.instance.ChangerScene(CharacterDataBase.instance.Back());
        }
    }

    /// <summary>
    /// Skips the current question for 4 hints without costing health; for example, 6 hints become
    /// 2. With fewer than 4, only a warning is shown.
    /// </summary>
    public void Help()
    {
        if (!CanClick)
        {
            return;
        }
        if (CharacterDataBase.Hints >= 4)
        {
            CanClick = false;
            StartCoroutine(NextQuestion(false));
            CharacterDataBase.Hints -= 4;
            PlayerPrefs.SetInt("Hints", CharacterDataBase.Hints);
            HintsText.text = CharacterDataBase.Hints.ToString();
        }
        else
        {
            StartCoroutine(ChangeMessage("YOU DON'T HAVE ENOUGH HINTS", new Color(255f / 255f, 192f / 255f, 0f / 255f)));
        }
    }
    public void Back_Click()
    {
        CharacterDataBase.instance.PlayClickSound();
        CharacterDataBase.instance.ChangerScene(CharacterDataBase.instance.Back());
    }

    public void ChangeScene(string SceneName)
    {
        CharacterDataBase.instance.PlayClickSound();
        CharacterDataBase.instance.ChangerScene(SceneName);
    }

    /// <summary>
    /// The dropdown option text is a language code from the service list. It becomes the target
    /// language, is saved to PlayerPrefs, and TranslateTo then retranslates the screen.
    /// </summary>
    public void ChangeLanguage(int index)
    {
        CharacterDataBase.Language = LanguageList.options[index].text;
        CurrentLanguage.text = CharacterDataBase.Language;
        PlayerPrefs.SetString("Language", CharacterDataBase.Language);
        StartCoroutine(TranslateTo());
    }

    /// <summary>
    /// Retranslates the label, the current question and, if flagged, its answers one by one. The
    /// dropdown stays disabled meanwhile so a second change cannot start overlapping translations.
    /// </summary>
    private IEnumerator TranslateTo()
    {
        Transition.SetActive(true);
        LanguageList.interactable = false;
        // Must run before any Translate call below, or the previous language pair would be used.
        translate.UpdateTranslationLanguage();
        if (CharacterDataBase.Language.ToLower() == "ar" && IsLoaded)
        {
            Language.GetComponent<ArabicText>().enabled = true;
        }
        else
        {
            Language.GetComponent<ArabicText>().enabled = false;
        }
        Language.text = "Language";
        if (CharacterDataBase.Language.ToLower() != "en" && IsLoaded)
        {
            translate.ResponseTextField = Language;
            translate.Translate("Language");
            yield return new WaitUntil(() => IsWaiting == false);
        }
        if (CharacterDataBase.Language.ToLower() == "ar" && IsLoaded)
        {
            Question.GetComponent<ArabicText>().enabled = true;
        }
        else
        {
            Question.GetComponent<ArabicText>().enabled = false;
        }
        // The English source is restored before translating, so the new translation starts from
        // the original text rather than the previous language.
        Question.text = QuestionsList[QuestionId].Question;
        if(CharacterDataBase.Language.ToLower() != "en" && IsLoaded)
        {
            translate.ResponseTextField = Question;
            translate.Translate(QuestionsList[QuestionId].Question);
            yield return new WaitUntil(() => IsWaiting == false);
        }

        if (QuestionsList[QuestionId].TranslateAnswer)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                child.GetComponentInChildren<ArabicText>().enabled = false;
                child.GetComponentInChildren<Text>().text = QuestionsList[QuestionId].Answers[i];
                if (CharacterDataBase.Language.ToLower() == "ar" && IsLoaded)
                {
                    child.GetComponentInChildren<ArabicText>().enabled = true;
                }
                if (CharacterDataBase.Language.ToLower() != "en" && IsLoaded)
                {
                    translate.ResponseTextField = child.GetComponentInChildren<Text>();
                    translate.Translate(QuestionsList[QuestionId].Answers[i]);
                    yield return new WaitUntil(() => IsWaiting == false);
                    translate.ResponseTextField = Question;
                }
            }
        }
        LanguageList.interactable = true;
        Transition.SetActive(false);
    }

    /// <summary>
    /// Opens or closes the language panel only while no retranslation is running.
    /// </summary>
    public void ActivateLanguageScreen(bool value)
    {
        if (LanguageList.interactable)
        {
            LanguageChange.SetActive(value);
        }
    }
}
