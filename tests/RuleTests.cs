/*
 * Each test drives the game through the same Game harness as the play tests, aiming at caps,
 * costs, failures and saved state. A Game given a count writes it as the saved hints before the
 * first start, and two Play calls on one Game share the saved prefs. The ADS value reaches the
 * game as an environment variable.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game;

/// <summary>The rules and error paths that play rests on.</summary>
public class RuleTests
{
    [Fact]
    public void HintsStayWithinNineThousandNineHundredNinetyNine()
    {
        // A saved 12000 shows as 9999 on the first screen, and finding ann, which adds one
        // elsewhere, leaves it at 9999.
        string o = new Game("12000").Play(With(ToAnn, "Name ann", "Enter"));
        Assert.True(Shows(Screens(o)[1], "Hints: \"9999\""));
        Assert.True(Shows(Last(o), "Picture: picture bob") && Shows(Last(o), "Hints: \"9999\""));
    }

    [Fact]
    public void TooFewHintsPayForNothing()
    {
        // The count is 3, which is below the 8 for Help on a character and below the 4 in Random
        // and for a quiz skip.
        string o = new Game("3").Play(With(ToAnn, "Help", "Back", "Back", "Back", "Random", "Help", "Back", "Quiz", "Help"));
        string[] s = Screens(o).ToArray();
        // Without enough hints, Help does not reveal the name.
        Assert.True(Shows(s[5], "Message: picture NotEnoughHints") && Shows(s[5], "Name: field \"\""));
        Assert.True(Shows(s[10], "Message: picture NotEnoughHints") && Shows(s[10], "Hints: \"3\""));
        Assert.True(Shows(s[13], "Text: \"YOU DON'T HAVE ENOUGH HINTS\"") && Shows(s[13], "Hints: \"3\""));
    }

    [Fact]
    public void ProgressHintsAndLanguageAreFoundAgainOnTheNextStart()
    {
        var game = new Game();
        // Three Backs go from the character screen to Characters, Animes and Modes. "Language 2"
        // is "fr".
        game.Play(With(ToAnn, "Name ann", "Enter", "Back", "Back", "Back", "Quiz", "Languages", "Language 2"));
        string o = game.Play("Play", "Series", "Anime 1", "Back", "Back", "Quiz");
        // The second start reads back the 21 hints, ann's find and "fr" from the first start's
        // prefs.
        Assert.True(Shows(Screens(o)[1], "Hints: \"21\""));
        Assert.Matches("\"Alpha\"\\s+Found: fill 0.33", Screens(o)[2]);
        Assert.Matches("picture ann\\s+Found: colour green", Screens(o)[3]);
        Assert.True(Shows(Last(o), "CurrentLanguage: \"fr\""));
        Assert.Matches("Question: \"\\[fr\\] Q\\d\"", Last(o));
    }

    [Fact]
    public void ThreeWrongAnswersEndTheQuiz()
    {
        string o = new Game().Play("Play", "Quiz", "Answer 2", "wait 1", "Answer 2", "wait 1", "Answer 2");
        // Each wrong answer costs a life from 3 and leaves the hints unchanged.
        Assert.True(Shows(Screens(o)[3], "Text: \"BAD ANSWER\"") && Shows(Screens(o)[3], "Lives: \"2\""));
        Assert.True(Shows(Screens(o)[5], "Lives: \"1\""));
        // The third wrong answer leaves no lives and returns to Modes.
        Assert.Equal("Modes", Scenes(o).Last());
        Assert.True(Shows(Last(o), "Hints: \"20\""));
    }

    [Fact]
    public void ALanguageWithNoModelFallsBackToEnglish()
    {
        // "Language 4" is "ja", which has no "en-ja" model, so the translation fails.
        string o = new Game().Play("Play", "Quiz", "Languages", "Language 4", "wait 1");
        string s = Screens(o)[4];
        // On that failure the error text shows, and the label and question stay in English.
        Assert.True(Shows(s, "Text: \"Error : language not available Sorry.\""));
        Assert.True(Shows(s, "LanguageLabel: \"Language\""));
        Assert.Matches("Question: \"Q\\d\"", s);
        // The one-second wait clears the error banner.
        Assert.DoesNotContain("ErrorFall", Last(o));
    }

    [Theory]
    [InlineData("none")]
    [InlineData("failed")]
    public void WithoutAWatchedAdTheErrorBannerShowsForASecond(string ads)
    {
        string o = new Game { Ads = ads }.Play("Play", "Ad", "wait 1");
        // The banner shows and no hints are added both when no ad is there and when it fails.
        Assert.True(Shows(Screens(o)[2], "ErrorAds: animation NoAds") && Shows(Screens(o)[2], "Hints: \"20\""));
        Assert.DoesNotContain("ErrorAds", Last(o));
    }

    [Fact]
    public void ResetAnsweredNoKeepsEverything()
    {
        var game = new Game();
        string o = game.Play(With(ToAnn, "Name ann", "Enter", "Escape", "Escape", "Escape", "Escape", "Settings", "Reset", "No"));
        // Answering No closes the question and leaves progress at 16%.
        Assert.True(Shows(Last(o), "ProgressText: \"16%\"") && !Last(o).Contains("Ask"));
        o = game.Play("Play", "Series");
        Assert.True(Shows(Screens(o)[1], "Hints: \"21\""));
        Assert.Matches("\"Alpha\"\\s+Found: fill 0.33", Last(o));
    }

    [Fact]
    public void AnInterstitialAdComesByTheEighthFail()
    {
        string o = new Game().Play(With(ToAnn, Enumerable.Repeat("Enter", 8).ToArray()));
        // Eight Enters with an empty name are eight fails, and exactly one interstitial ad comes
        // during them.
        Assert.Single(Regex.Matches(o, "ad: interstitial"));
    }
}
