// Stand-in for the IBM Watson language translator, a remote service: no network here. It answers at
// once: the language codes that it holds (one with no English model), and a translation, for a model
// "en-xx" that it holds, as the text marked by its target; any other model is an error.
using System.Collections.Generic;
using System.Linq;
using IBM.Watson.DeveloperCloud.Connection;
using IBM.Watson.DeveloperCloud.Utilities;

namespace IBM.Watson.DeveloperCloud.Logging
{
    public enum LogLevel { STATUS }

    public static class LogSystem
    {
        public static void InstallDefaultReactors(int logHistory, LogLevel logLevelFileReactor) { }
    }
}

namespace IBM.Watson.DeveloperCloud.Utilities
{
    public class Credentials
    {
        public string Username, Password, Url;
    }
}

namespace IBM.Watson.DeveloperCloud.Connection
{
    public class RESTConnector
    {
        public class Error
        {
            public string ErrorMessage;
        }
    }
}

namespace IBM.Watson.DeveloperCloud.Services.LanguageTranslator.v2
{
    public delegate void SuccessCallback<T>(T response, Dictionary<string, object> customData);
    public delegate void FailCallback(RESTConnector.Error error, Dictionary<string, object> customData);

    public class Language { public string language; }
    public class Languages { public Language[] languages; }
    public class Translation { public string translation; }
    public class Translations { public Translation[] translations; }

    public class LanguageTranslator
    {
        static readonly string[] Codes = { "en", "fr", "ar", "ja" };
        static readonly string[] Models = { "en-fr", "en-ar" };

        public LanguageTranslator(Credentials credentials) { }

        public bool GetLanguages(SuccessCallback<Languages> successCallback, FailCallback failCallback)
        {
            successCallback(new Languages { languages = Codes.Select(c => new Language { language = c }).ToArray() }, null);
            return true;
        }

        public bool GetTranslation(SuccessCallback<Translations> successCallback, FailCallback failCallback, string text, string model)
        {
            if (Models.Contains(model))
                successCallback(new Translations { translations = new[] { new Translation { translation = $"[{model.Substring(3)}] {text}" } } }, null);
            else
                failCallback(new RESTConnector.Error { ErrorMessage = "no model " + model }, null);
            return true;
        }
    }
}
