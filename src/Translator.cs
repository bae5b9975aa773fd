/*
 * Wraps the Watson language translator client for the quiz. It fetches the available target
 * languages into a dropdown and translates single English strings into the chosen language. Each
 * Translate call writes its result into whatever Text ResponseTextField points to when the reply
 * arrives and signals completion through QuestionsManager's static IsWaiting flag, so callers
 * issue one request at a time and wait. Failures fall back to English and show a one-second error
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IBM.Watson.DeveloperCloud.Logging;
using IBM.Watson.DeveloperCloud.Services.LanguageTranslator.v2;
using IBM.Watson.DeveloperCloud.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class Translator : MonoBehaviour
{
    public Text ResponseTextField;
    public GameObject ErrorFall;
    public Dropdown ResponseDropDownList;
    private LanguageTranslator _languageTranslator;
    /// <summary>
    /// Model id is "en-" plus the language code; for example, "fr" gives "en-fr". It is set at
    /// construction and changes only through UpdateTranslationLanguage.
    /// </summary>
    private string _translationModel = "en-" + CharacterDataBase.Language;
    // Use this for initialization
    void Start () {
        ErrorFall.SetActive(false);
    }

    public void Initialisation()
    {
        // Must be called before Translate or AllLanguage, which use the client created here.
        LogSystem.InstallDefaultReactors(2, LogLevel.STATUS);
        Credentials credentials = new Credentials();
        credentials.Username = "YOUR_USERNAME";
        credentials.Password = "YOUR_PASSWORD";
        credentials.Url = "https://gateway.watsonplatform.net/language-translator/api";
        _languageTranslator = new LanguageTranslator(credentials);
    }

    public void Translate(string text)
    {
        // Set before the request so a caller's WaitUntil cannot pass before the reply.
        QuestionsManager.IsWaiting = true;
        _languageTranslator.GetTranslation(OnTranslate, OnFall, text, _translationModel);
    }

    private void OnTranslate(Translations response, Dictionary<string, object> customData)
    {
        // Only the first translation in the reply is used; Arabic goes through the ArabicText
        // component's Text and UpdateText instead of Text.text.
        if (CharacterDataBase.Language.ToLower() != "ar")
        {
            ResponseTextField.text = response.translations[0].translation;
        }
        else
        {
            ResponseTextField.GetComponent<ArabicText>().Text = response.translations[0].translation;
            ResponseTextField.GetComponent<ArabicText>().UpdateText();
        }
        QuestionsManager.IsWaiting = false;
    }

    private void OnFall(IBM.Watson.DeveloperCloud.Connection.RESTConnector.Error error, Dictionary<string, object> customData)
    {
        // Switching to English makes later checks skip translation; clearing IsWaiting releases
        // the waiting coroutine and leaves the English text in place.
        CharacterDataBase.Language = "en";
        StartCoroutine(ErrorDetected("Error : language not available Sorry."));
        QuestionsManager.IsWaiting = false;
    }

    public void AllLanguage()
    {
        QuestionsManager.IsLoading = true;
        _languageTranslator.GetLanguages(OnTranslateAL, OnFallAL);
    }

    private void OnTranslateAL(Languages response, Dictionary<string, object> customData)
    {
        for (int i = 0; i < response.languages.Length; i++)
        {
            // Options are appended as language codes, which ChangeLanguage reads back as the
            // chosen language.
            ResponseDropDownList.options.Add(new Dropdown.OptionData(response.languages[i].language));
        }
        QuestionsManager.IsLoaded = true;
        QuestionsManager.IsLoading = false;
    }

    private void OnFallAL(IBM.Watson.DeveloperCloud.Connection.RESTConnector.Error error, Dictionary<string, object> customData)
    {
        CharacterDataBase.Language = "en";
        StartCoroutine(ErrorDetected("Error : List of available languages \u200B\u200Bcould not be loaded."));
        // Keeps translation and Arabic display off in QuestionsManager until a later load
        // succeeds.
        QuestionsManager.IsLoaded = false;
        QuestionsManager.IsLoading = false;
    }

    public void UpdateTranslationLanguage()
    {
      
            _translationModel = "en-" + CharacterDataBase.Language;
    }

    private IEnumerator ErrorDetected(string error)
    {
        ErrorFall.GetComponentInChildren<Text>().text = error;
        ErrorFall.SetActive(true);
        yield return new WaitForSeconds(1f);
        ErrorFall.SetActive(false);
    }
}
