/*
 * Each test starts the game through Game in a new folder of its own, with the same four series,
 * six characters and three quiz questions, and sends a script of commands. Assertions then check
 * the printed screens: index 0 is the start screen and index n follows the nth command. Scenes
 * gives the first word of each screen, and Prefs gives what was saved. Hints start at 20 whenever
 * no count is saved.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game;

/// <summary>One test for each thing a player does, played through the host.</summary>
public class PlayTests
{
    [Fact]
    public void StartKeepsOneDataBaseAndPlaysOneTrackAfterAnother()
    {
        // A second CharacterDataBase from the reloaded Menu would pop the history twice on Escape.
        string o = new Game().Play("Play", "Back", "Play", "Series", "Escape", "wait 4");
        // Escape from Animes lands on Modes, so one Escape pops one history entry even after the
        // Menu was loaded twice.
        Assert.Equal(new[] { "Menu", "Modes", "Menu", "Modes", "Animes", "Modes", "Modes" }, Scenes(o));
        Assert.True(Shows(Screens(o)[0], "Play") && Shows(Screens(o)[0], "Exit"));
        Assert.True(Shows(Last(o), "Hints: \"20\""));
        // Two or more track lines after the four-second wait show that the music moved on from the
        // first track.
        Assert.True(Regex.Matches(o, "speaker: Track").Count >= 2);
        Assert.DoesNotContain("error:", o);
    }

    [Fact]
    public void NavigationFollowsTheHistoryAndExitSavesTheCounters()
    {
        var game = new Game();
        string o = game.Play("Play", "Series", "Escape", "Quiz", "Answer 1", "wait 1", "Back", "Quiz", "Home", "Exit", "Play");
        // Exit ends the program: ten screens come from nine commands, and the trailing Play prints
        // nothing.
        Assert.Equal(new[] { "Menu", "Modes", "Animes", "Modes", "Quiz", "Quiz", "Quiz", "Modes", "Quiz", "Menu" }, Scenes(o));
        // The one right answer, "Answer 1" being answer 0, is saved as NbrWin 1 once Exit runs.
        Assert.Contains("NbrWin\t1", game.Prefs);
    }

    [Fact]
    public void TenQuickTapsOnTheHintsGiveNineThousandNineHundredNinetyNine()
    {
        var taps = Enumerable.Repeat("Hints", 9).ToArray();
        var game = new Game();
        // The script is Play, nine taps, a one-second wait, one tap and nine more taps, so screen
        // 12 is the first tap after the wait.
        string o = game.Play(With(With(new[] { "Play" }, taps), With(new[] { "wait 1", "Hints" }, taps)));
        // The nine taps before the pause add nothing: the count is still 20.
        Assert.True(Shows(Screens(o)[12], "Hints: \"20\""));
        // The tap after the wait and the nine that follow make ten quick taps, which set the count
        // to 9999.
        Assert.True(Shows(Last(o), "Hints: \"9999\""));
        Assert.Contains("Hints\t9999", game.Prefs);
    }

    [Fact]
    public void AWatchedRewardedAdGivesFourHints()
    {
        var game = new Game();
        // 20 + 4 = 24, and the new count is saved at once.
        Assert.True(Shows(Last(game.Play("Play", "Ad")), "Hints: \"24\""));
        Assert.Contains("Hints\t24", game.Prefs);
    }

    [Fact]
    public void TheSeriesListShowsEverySeriesWithItsShare()
    {
        string o = new Game().Play(With(ToAnn, "Name ann", "Enter", "Back", "Back", "Anime 4"));
        foreach (string series in new[] { "Alpha", "Beta", "Gamma", "Delta" })
            Assert.True(Shows(Screens(o)[2], $"Name: \"{series}\""));
        // Screen 8 is the series list again after ann was found, and 1 of Alpha's 3 characters
        // gives fill 0.33.
        Assert.Matches("\"Alpha\"\\s+Found: fill 0.33", Screens(o)[8]);
        Assert.Equal("Characters", Scenes(o)[9]);
        Assert.True(Shows(Last(o), "Character(Clone): picture fay"));
    }

    [Fact]
    public void TheCharacterListMarksFoundCharactersGreen()
    {
        string o = new Game().Play("Play", "Series", "Anime 1", "Character 2", "Name bob", "Enter", "Back");
        // All three of Alpha's characters are red before any is found.
        Assert.Equal(3, Regex.Matches(Screens(o)[3], "colour red").Count);
        Assert.True(Shows(Screens(o)[4], "Picture: picture bob"));
        // After bob is found the game moves on, and Back shows bob green with Ann and Cid still
        // red.
        Assert.Matches("picture bob\\s+Found: colour green", Last(o));
        Assert.Equal(2, Regex.Matches(Last(o), "colour red").Count);
    }

    [Fact]
    public void GuessingANameInAnyCaseFindsTheCharacterAndMovesOn()
    {
        var game = new Game();
        string o = game.Play(With(ToAnn, "Name Anna", "Enter", "Name ANN", "Enter", "Left", "Right", "Right", "Name cid", "Enter", "Back"));
        // "Anna" fails, so the match is on the whole name and not on a prefix.
        Assert.True(Shows(Screens(o)[6], "Message: picture Fail"));
        // "ANN" matches ann, so case is ignored. The game moves on to bob, and the find adds one
        // hint, 20 to 21.
        Assert.True(Shows(Screens(o)[8], "Picture: picture bob") && Shows(Screens(o)[8], "Hints: \"21\""));
        // Going Left back to a found character shows its name filled in, with the field and Enter
        // locked.
        Assert.True(Shows(Screens(o)[9], "Name: field \"Ann\", locked") && Shows(Screens(o)[9], "Enter: locked"));
        Assert.Equal("Characters", Scenes(o)[13]);
        // Ann and Cid are found, so Alpha is 2 of 3, 0.67.
        Assert.Matches("\"Alpha\"\\s+Found: fill 0.67", Last(o));
        // Progress is saved under the series name followed by the character name.
        Assert.Contains("AlphaAnn\ttrue", game.Prefs);
    }

    [Fact]
    public void TheArrowsShowOnlyWhereThereIsAnotherCharacter()
    {
        string o = new Game().Play(With(ToAnn, "Right", "Right", "Back", "Back", "Anime 2", "Character 1"));
        string[] s = Screens(o).ToArray();
        // Ann is first of three, so only Right shows. Bob shows both arrows, and Cid, the last,
        // shows only Left.
        Assert.Equal((false, true), (Shows(s[4], "Left"), Shows(s[4], "Right")));
        Assert.Equal((true, true), (Shows(s[5], "Left"), Shows(s[5], "Right")));
        Assert.Equal((true, false), (Shows(s[6], "Left"), Shows(s[6], "Right")));
        Assert.True(Shows(s[10], "Picture: picture dee"));
        // Beta has one character, so neither arrow shows.
        Assert.Equal((false, false), (Shows(s[10], "Left"), Shows(s[10], "Right")));
    }

    [Fact]
    public void HelpRevealsTheNameForEightHints()
    {
        var game = new Game();
        string o = game.Play(With(ToAnn, "Help", "wait 1", "Back"));
        string revealed = Screens(o)[6];
        // Screen 6 follows the one-second wait: the name is revealed and locked, and Help cost 8
        // (20 - 8 = 12).
        Assert.True(Shows(revealed, "Name: field \"Ann\", locked") && Shows(revealed, "Hints: \"12\"") && Shows(revealed, "Reveal: animation Show"));
        Assert.Matches("picture ann\\s+Found: colour green", Last(o));
        Assert.Contains("Hints\t12", game.Prefs);
    }

    [Fact]
    public void TheKeyboardOpensOnlyWhileTheNameCanBeEdited()
    {
        string o = new Game().Play(With(ToAnn, "Keyboard", "Name ann", "Enter", "Left", "Keyboard"));
        // Only the first Keyboard opens one. After ann is found and Left returns to her, the name
        // is locked and the second Keyboard prints nothing.
        Assert.Single(Regex.Matches(o, "keyboard:"));
    }

    [Fact]
    public void RandomCharactersMoveOnAndTheLastGivesSixteenHints()
    {
        // Six passes try all six names. Fails do not move on, so each pass finds the shown
        // character at least once, and every character is found whatever order Random takes.
        var guesses = Enumerable.Range(0, 6).SelectMany(_ => Names).SelectMany(n => new[] { "Name " + n, "Enter" }).ToArray();
        string o = new Game().Play(With(new[] { "Play", "Random", "Name nobody", "Enter", "Help" }, guesses));
        Assert.True(Shows(Screens(o)[4], "Message: picture Fail"));
        // In Random, Help takes the count from 20 to 16.
        Assert.True(Shows(Screens(o)[5], "Hints: \"16\""));
        Assert.Equal("Modes", Scenes(o).Last());
        // Finding the last character ends at Modes with 32, sixteen above the 16 left after Help.
        Assert.True(Shows(Last(o), "Hints: \"32\""));
    }

    [Fact]
    public void TheQuizScoresSkipsAndEndsWithABonus()
    {
        string o = new Game().Play("Play", "Quiz", "Answer 1", "wait 1", "Help", "Answer 1", "wait 1", "Answer 1");
        Assert.Matches("Series: \"(Alpha|Beta|Gamma)\"", Screens(o)[2]);
        Assert.Equal(4, Regex.Matches(Screens(o)[2], "Answer\\(Clone\\)").Count);
        Assert.True(Shows(Screens(o)[3], "Text: \"GREAT ANSWER\"") && Shows(Screens(o)[3], "Hints: \"21\""));
        // The skip takes the count from 21 to 17.
        Assert.True(Shows(Screens(o)[5], "Hints: \"17\"")); // 20, one for the right answer, four for the skip
        Assert.DoesNotContain("ANSWER", Screens(o)[6]); // a tap before the next question counts for nothing
        Assert.Equal("Quiz", Scenes(o)[7]);
        Assert.Equal("Modes", Scenes(o).Last());
        // Q3 answered right uses up the three questions and returns to Modes with 19, two above
        // 17.
        Assert.True(Shows(Last(o), "Hints: \"19\""));
    }

    [Fact]
    public void ChoosingALanguageTranslatesTheQuiz()
    {
        var game = new Game();
        string o = game.Play("Play", "Quiz", "Languages", "Language 3", "Close");
        // Language 3 in this list is "ar".
        Assert.True(Shows(Screens(o)[3], "LanguageList: options en fr ar ja"));
        string s = Screens(o)[4];
        Assert.True(Shows(s, "CurrentLanguage: \"ar\"") && Shows(s, "LanguageLabel: \"[ar] Language\""));
        Assert.Matches("Question: \"\\[ar\\] Q\\d\"", s);
        // Only Q1 has TranslateAnswer set, so the answers carry the "[ar]" mark exactly when Q1 is
        // the question shown.
        Assert.Equal(s.Contains("[ar] Q1"), Shows(s, "Text: \"[ar] Red\""));
        Assert.DoesNotContain("LanguageList", Last(o));
        Assert.Contains("Language\tar", game.Prefs);
    }

    [Fact]
    public void SettingsSetTheVolumeShowTheShareAndReset()
    {
        var game = new Game();
        string o = game.Play(With(ToAnn, "Name ann", "Enter", "Escape", "Escape", "Escape", "Escape", "Settings",
            "Volume 0.5", "wait 1", "Music", "Reset", "Yes", "Back", "Play"));
        string[] s = Screens(o).ToArray();
        // One character of six found is 0.1666: the text shows 16% and the fill shows 0.17.
        Assert.True(Shows(s[11], "ProgressText: \"16%\"") && Shows(s[11], "Progress: fill 0.17"));
        Assert.True(Shows(s[12], "Volume: value 0.5") && Shows(s[12], "Fill: fill 0.5"));
        // Music plays a track at the volume set on the screen before, and its line ends screen 13.
        Assert.Matches("speaker: Track\\d at volume 0.5\\n$", s[13]); // what Music played
        Assert.True(Shows(s[15], "Ask: \"Reset all progress?\""));
        Assert.True(Shows(s[16], "ProgressText: \"0%\"") && !s[16].Contains("Ask"));
        // Reset also returns the hint count from 21 to 20.
        Assert.True(Shows(Last(o), "Hints: \"20\""));
        Assert.DoesNotContain("AlphaAnn", game.Prefs);
    }
}
