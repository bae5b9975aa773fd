// The console host: it plays Unity's part for the game's scripts, and no more. It builds each scene as
// its inspector would (objects, components, field values, prefabs under an inactive holder), binds each
// control to the script handler that the scene names, runs the frames, takes the player's commands from
// standard input and prints the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Find turns the command's argument into the Selectable it targets, or null, and Act runs the
    /// scene's handler on it; Command calls Find first and calls Act only when the control is on
    /// screen and interactable.
    /// </summary>
    record Control(Func<string, Selectable> Find, Action<Selectable, string> Act);

    /// <summary>
    /// The JSON database's shape: System.Text.Json matches the keys "Animes" and "Questions"
    /// case-sensitively by default, so other spellings leave these lists null.
    /// </summary>
    class Data
    {
        public List<AnimeInfo> Animes { get; set; }
        public List<QuestionInfo> Questions { get; set; }
    }

    /// <summary>
    /// Sprites appear in the JSON as plain name strings: reading one gives a new placeholder Sprite
    /// with that name, and writing gives back the name.
    /// </summary>
    class SpriteName : JsonConverter<Sprite>
    {
        public override Sprite Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => new Sprite(reader.GetString());
        public override void Write(Utf8JsonWriter writer, Sprite value, JsonSerializerOptions options) => writer.WriteStringValue(value.name);
    }

    /// <summary>
    /// Keyed by the command's first word with case ignored, so "play" and "PLAY" both reach the
    /// Play button. Build clears the table on every scene load, so only controls of the current
    /// scene answer.
    /// </summary>
    static readonly Dictionary<string, Control> controls = new Dictionary<string, Control>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Set once in Main and read again by Build each time the Menu scene is built.
    /// </summary>
    static string dataPath;

    static void Main(string[] args)
    {
        // With the invariant culture, "wait 0.5" and "volume 0.5" parse with a dot, and the
        // printed "0.##" values use a dot on any machine locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The first command-line argument replaces the default database path, which is
        // Resources/Database.json beside the program.
        dataPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Resources", "Database.json");
        // Must be set before Load, which calls BuildScene to fill the scene.
        EngineLoop.BuildScene = Build;
        EngineLoop.Load("Menu");
        // 0.3 s at 0.02 s per frame is 15 frames, enough for Start, the first Updates and short
        // coroutines to run before the first screen is printed.
        Run(0.3f);
        string line;
        while (!EngineLoop.ended && (line = Console.ReadLine()) != null) Command(line.Trim());
        // When input ends without a quit, one is issued so that OnApplicationQuit still runs in
        // the frame that follows.
        if (!EngineLoop.ended) Command("quit");
    }

    /// <summary>
    /// Every command, known or not, ends with 0.3 s of frames and a screen print, unless "wait"
    /// changes the time.
    /// </summary>
    static void Command(string line)
    {
        // Only the first space splits, so "Name Ab Cd" gives the word "Name" and the argument "Ab
        // Cd", keeping spaces inside a typed name.
        string[] words = line.Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : null;
        float seconds = 0.3f;
        switch (words[0].ToLowerInvariant())
        {
            case "escape": EngineLoop.Keys.Add(KeyCode.Escape); break;
            // "wait 2" runs 2 / 0.02 = 100 frames with no other input.
            case "wait": seconds = float.Parse(arg); break;
            case "quit": Application.Quit(); break;
            default:
                Selectable s = null;
                // An unknown word (KeyNotFoundException) or a list number out of range both leave
                // s null and are reported as not on screen.
                try { s = controls[words[0]].Find(arg); } catch (Exception) { }
                // Controls under an inactive object count as absent. The handler runs through
                // EngineLoop.Call, so an exception from the game's script prints an error line
                // instead of ending the host.
                if (s == null || !s.gameObject.activeInHierarchy) Console.WriteLine($"no {line} on screen");
                else if (!s.interactable) Console.WriteLine($"{line}: locked");
                else EngineLoop.Call(() => { controls[words[0]].Act(s, arg); return true; });
                break;
        }
        Run(seconds);
    }

    /// <summary>
    /// The frame count is seconds / Step rounded, at least one: 0.3 gives 15 and 0.001 gives 1.
    /// After the game has ended, nothing is printed.
    /// </summary>
    static void Run(float seconds)
    {
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / EngineLoop.Step)) && !EngineLoop.ended; i++) EngineLoop.Frame();
        if (EngineLoop.ended) return;
        Console.WriteLine($"== {EngineLoop.activeScene} ==");
        // The roots are copied to a list first, in creation order, which is the order they are
        // printed in.
        foreach (GameObject g in EngineLoop.Objects.Where(g => g.transform.parent == null).ToList()) Show(g, 0);
    }

    /// <summary>
    /// An inactive object hides its whole subtree because the return comes before the children. An
    /// object with nothing to show still has its children visited, one depth deeper, at two spaces
    /// per level.
    /// </summary>
    static void Show(GameObject g, int depth)
    {
        if (!g.activeSelf) return;
        var parts = new List<string>();
        foreach (Component c in g.components)
            switch (c)
            {
                case Text t: parts.Add($"\"{t.text}\""); break;
                case Image i:
                    if (i.sprite != null) parts.Add("picture " + i.sprite.name);
                    // White is the default colour, so only a changed colour is printed.
                    if (!i.color.Equals(Color.white)) parts.Add("colour " + Colour(i.color));
                    // Only images made by Bar have the filled flag; an amount of 0.456 prints as
                    // 0.46.
                    if (i.filled) parts.Add($"fill {i.fillAmount:0.##}");
                    break;
                case InputField f: parts.Add($"field \"{f.text}\""); break;
                case Slider s: parts.Add($"value {s.value:0.##}"); break;
                case Dropdown d: parts.Add("options " + string.Join(" ", d.options.Select(o => o.text))); break;
                // An animator is listed only once a trigger has been set, and then shows the last
                // trigger set.
                case Animator a when a.trigger != null: parts.Add("animation " + a.trigger); break;
            }
        // One non-interactable Selectable is enough to mark the whole object locked.
        if (g.components.OfType<Selectable>().Any(s => !s.interactable)) parts.Add("locked");
        if (g.components.Any(c => c is Text || c is Image || c is Selectable || c is Animator))
            Console.WriteLine(new string(' ', depth * 2) + g.name + (parts.Count > 0 ? ": " + string.Join(", ", parts) : ""));
        for (int i = 0; i < g.transform.childCount; i++) Show(g.transform.GetChild(i).gameObject, depth + 1);
    }

    /// <summary>
    /// Exact green and red get names; anything else is hex, rounded per channel: (1, 0.5, 0) gives
    /// 255, 128 (127.5 rounds to the even 128), 0, printed "#FF8000".
    /// </summary>
    static string Colour(Color c) =>
        c.Equals(Color.green) ? "green" : c.Equals(Color.red) ? "red" : $"#{(int)Math.Round(c.r * 255):X2}{(int)Math.Round(c.g * 255):X2}{(int)Math.Round(c.b * 255):X2}";

    // Scene building, as the inspector would fill each scene.

    static GameObject Obj(string name, Transform parent = null) => new GameObject(name, parent);

    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    static Text Label(string name, string text, Transform parent = null)
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// ArabicText sits on the same object as the Text, because its UpdateText finds that Text with
    /// GetComponent.
    /// </summary>
    static Text ArabicLabel(string name)
    {
        Text t = Label(name, "");
        t.gameObject.AddComponent<ArabicText>();
        return t;
    }

    /// <summary>
    /// The filled flag is what makes Show print the bar's fill amount.
    /// </summary>
    static Image Bar(string name, Transform parent = null)
    {
        Image i = Add<Image>(name, parent);
        i.filled = true;
        return i;
    }

    /// <summary>
    /// The control always targets the same Selectable, whatever the argument, which is passed on to
    /// the handler. Binding a name again replaces the earlier binding.
    /// </summary>
    static void Bind(string name, Selectable s, Action<string> act) => controls[name] = new Control(_ => s, (_, a) => act(a));

    // The argument picks the i-th listed copy under the holder, counting from 1.
    static void BindList(string name, Transform holder, Action<GameObject> act) =>
        controls[name] = new Control(a => holder.GetChild(int.Parse(a) - 1).GetComponent<Selectable>(), (s, _) => act(s.gameObject));

    static Button Btn(string name, Action<string> act, Transform parent = null)
    {
        Button b = Add<Button>(name, parent);
        Bind(name, b, act);
        return b;
    }

    /// <summary>
    /// Each call makes its own inactive Prefabs root, so the template's scripts never Awake, Start
    /// or Update, and Show never prints it. Copies keep the template's own active flag, true, so
    /// they run under an active parent.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject holder = Obj("Prefabs");
        holder.SetActive(false);
        return Obj(name, holder.transform);
    }

    static MenuGestion Menu(bool thisScene = false)
    {
        MenuGestion m = Add<MenuGestion>("MenuGestion");
        m.ThisScene = thisScene;
        return m;
    }

    /// <summary>
    /// The returned MenuGestion lets WithBack(Menu()) be written in one step.
    /// </summary>
    static MenuGestion WithBack(MenuGestion m)
    {
        Btn("Back", _ => m.Back_Click());
        return m;
    }

    /// <summary>
    /// Private fields are reached too. A field name that does not exist makes GetField return null,
    /// so SetValue then throws NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>
    /// Used by both the Character and Random scenes. Random discards the returned Enter button, but
    /// its "Enter" command is still bound.
    /// </summary>
    static (Image picture, InputField name, Text hints, Image message, Button enter) GuessScreen(Action enter, Action keyboard, Action help)
    {
        Image picture = Add<Image>("Picture");
        Text hints = Label("Hints", "");
        InputField name = Add<InputField>("Name");
        // "Name" with no argument clears the field.
        Bind("Name", name, a => name.text = a ?? "");
        Btn("Keyboard", _ => keyboard());
        Button enterButton = Btn("Enter", _ => enter());
        Btn("Help", _ => help());
        return (picture, name, hints, Add<Image>("Message"), enterButton);
    }

    /// <summary>
    /// Objects are created in the order written, so Awake runs and Show prints in that order. All
    /// of it happens before Load awakens the roots, so every field set here is in place by Awake.
    /// </summary>
    static void Build(string scene)
    {
        controls.Clear();
        switch (scene)
        {
            case "Menu":
                GameObject db = Obj("CharacterDataBase");
                db.AddComponent<AudioSource>();
                // Every build of the Menu scene reads and parses the database file again from
                // dataPath.
                CharacterDataBase data = db.AddComponent<CharacterDataBase>();
                data.ClicSound = new AudioClip("Click", 0);
                // IncludeFields lets the serializer fill public fields of AnimeInfo and
                // QuestionInfo, not only their properties.
                var options = new JsonSerializerOptions { IncludeFields = true, Converters = { new SpriteName() } };
                Data d = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataPath), options);
                (data.Animes, data.Questions) = (d.Animes, d.Questions);
                MenuGestion menu = Menu();
                Btn("Play", _ => menu.Button_Click("Modes"));
                Btn("Settings", _ => menu.Button_Click("Settings"));
                Btn("Exit", _ => menu.Exit());
                break;
            case "Modes":
                MenuGestion modes = WithBack(Menu(true));
                modes.HintsText = Label("Hints", "");
                // The Hints label also gets a Button, so the "hints" command reaches freeHints.
                Bind("Hints", modes.HintsText.gameObject.AddComponent<Button>(), _ => modes.freeHints());
                Btn("Series", _ => modes.Button_Click("Animes"));
                Btn("Random", _ => modes.Button_Click("Random"));
                Btn("Quiz", _ => modes.Button_Click("Quiz"));
                Btn("Ad", _ => modes.ShowRewardedAd());
                modes.ErrorAds = Add<Animator>("ErrorAds").gameObject;
                break;
            case "Animes":
                WithBack(Menu());
                AnimeButtonController series = Add<AnimeButtonController>("Series");
                // The anime command counts children of the Series object, so it only finds copies
                // placed under it: "anime 2" is GetChild(1).
                series.PrefabButton = Prefab("Anime");
                series.PrefabButton.AddComponent<Button>();
                AnimeButton anime = series.PrefabButton.AddComponent<AnimeButton>();
                // The label and bar belong to the prefab's own hierarchy, so Instantiate points
                // each copy's ButtonText and ProgressBar at that copy's own children.
                anime.ButtonText = Label("Name", "", series.PrefabButton.transform);
                anime.ProgressBar = Bar("Found", series.PrefabButton.transform);
                BindList("Anime", series.transform, g => g.GetComponent<AnimeButton>().loadAnime("Characters"));
                break;
            case "Characters":
                WithBack(Menu());
                CharactersButtonController characters = Add<CharactersButtonController>("Characters");
                characters.PrefabButton = Prefab("Character");
                characters.PrefabButton.AddComponent<Image>();
                characters.PrefabButton.AddComponent<Button>();
                characters.PrefabButton.AddComponent<CharacterButton>();
                Add<Image>("Found", characters.PrefabButton.transform);
                BindList("Character", characters.transform, g => g.GetComponent<CharacterButton>().loadCharacter("Character"));
                break;
            case "Character":
                WithBack(Menu());
                CharacterEnter enter = Add<CharacterEnter>("CharacterEnter");
                (enter.characterImage, enter.NameField, enter.HintsText, enter.Message, enter.ButtonEnter) = GuessScreen(() => enter.enterName(), () => enter.OpenKeyBoard(), () => enter.Help());
                (enter.FailImage, enter.succesImage, enter.HintImage) = (new Sprite("Fail"), new Sprite("Success"), new Sprite("NotEnoughHints"));
                enter.L_CC = Btn("Left", _ => enter.changeCharacter(false)).gameObject;
                enter.R_CC = Btn("Right", _ => enter.changeCharacter(true)).gameObject;
                enter.Anim = Add<Animator>("Reveal");
                // While inactive, the Reveal object is left out of the screen print.
                enter.Anim.gameObject.SetActive(false);
                break;
            case "Random":
                WithBack(Menu());
                RandomCharacters random = Add<RandomCharacters>("RandomCharacters");
                (random.CharacterImage, random.NameField, random.HintsText, random.Message, _) = GuessScreen(() => random.Enter(), () => random.OpenKeyBoard(), () => random.Help());
                (random.FailImage, random.succesImage, random.HintImage) = (new Sprite("Fail"), new Sprite("Success"), new Sprite("NotEnoughHints"));
                break;
            case "Quiz":
                BuildQuiz();
                break;
            case "Settings":
                MenuGestion settings = WithBack(Menu());
                GameObject volume = Obj("Volume");
                Slider slider = volume.AddComponent<Slider>();
                SettingsManager manager = volume.AddComponent<SettingsManager>();
                Obj("Background", volume.transform);
                Obj("Handle", volume.transform);
                // The Fill bar is nested three levels below Volume, under Fill Area and Fill
                // Holder.
                Bar("Fill", Obj("Fill Holder", Obj("Fill Area", volume.transform).transform).transform);
                // "volume 0.5" sets the slider's value and then passes the slider to
                // Change_Volume.
                Bind("Volume", slider, a =>
                {
                    slider.value = float.Parse(a);
                    settings.Change_Volume(slider);
                });
                manager.animeProg = Bar("Progress");
                manager.animProgText = Label("ProgressText", "");
                Btn("Music", _ => manager.changeMusic());
                Btn("Reset", _ => manager.Reset_Game());
                // Ask, Yes and No sit under ResetScreen, so the Yes and No commands only work
                // while it is active.
                manager.ResetScreen = Obj("ResetScreen");
                Label("Ask", "Reset all progress?", manager.ResetScreen.transform);
                Btn("Yes", _ => manager.ResetButton(true), manager.ResetScreen.transform);
                Btn("No", _ => manager.ResetButton(false), manager.ResetScreen.transform);
                break;
        }
    }

    /// <summary>
    /// QuestionsManager and Translator share the Answers object, and answer copies must sit under
    /// it for "answer N" to find them. The Set calls at the end fill QuestionsManager's fields
    /// before any Awake runs.
    /// </summary>
    static void BuildQuiz()
    {
        Text series = Label("Series", "");
        Text question = ArabicLabel("Question");
        GameObject holder = Obj("Answers");
        QuestionsManager quiz = holder.AddComponent<QuestionsManager>();
        Translator translator = holder.AddComponent<Translator>();
        GameObject answer = Prefab("Answer");
        answer.AddComponent<Button>();
        answer.AddComponent<AnswerButton>();
        Label("Text", "", answer.transform).gameObject.AddComponent<ArabicText>();
        BindList("Answer", holder.transform, g => g.GetComponent<AnswerButton>().Answer());
        Btn("Help", _ => quiz.Help());
        Btn("Back", _ => quiz.Back_Click());
        Btn("Home", _ => quiz.ChangeScene("Menu"));
        Btn("Languages", _ => quiz.ActivateLanguageScreen(true));
        Text label = ArabicLabel("LanguageLabel");
        GameObject panel = Obj("LanguageChange");
        Dropdown list = Add<Dropdown>("LanguageList", panel.transform);
        // The number typed is 1-based: "language 1" passes index 0.
        Bind("Language", list, a => quiz.ChangeLanguage(int.Parse(a) - 1));
        Btn("Close", _ => quiz.ActivateLanguageScreen(false), panel.transform);
        GameObject feedback = Add<Image>("FeedBackAnswer").gameObject;
        Label("Text", "", feedback.transform);
        translator.ErrorFall = Add<Image>("ErrorFall").gameObject;
        Label("Text", "", translator.ErrorFall.transform);
        // Each name must match a field of QuestionsManager exactly, or Set throws.
        foreach ((string field, object value) in new (string, object)[]
        {
            ("QuestionAnime", series), ("Question", question), ("AnswerPref", answer), ("FeedBackAnswer", feedback),
            ("Transition", Add<Image>("Transition").gameObject), ("LanguageChange", panel), ("Language", label),
            ("CurrentLanguage", Label("CurrentLanguage", "")), ("LanguageList", list), ("HintsText", Label("Hints", "")),
            ("HealthText", Label("Lives", "")),
        })
            Set(quiz, field, value);
    }
}
