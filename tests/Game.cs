using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Starts the built host as a player would, in a fresh folder of its own with the data below, gives it
/// commands and reads the screens that it prints.
/// </summary>
public sealed class Game
{
    // Four series (one of three characters), three quiz questions whose first answer is right.
    const string Data = @"{ ""Animes"": [
  { ""Name"": ""Alpha"", ""Characters"": [ { ""CharacterName"": ""Ann"", ""CharacterImage"": ""ann"" },
    { ""CharacterName"": ""Bob"", ""CharacterImage"": ""bob"" }, { ""CharacterName"": ""Cid"", ""CharacterImage"": ""cid"" } ] },
  { ""Name"": ""Beta"", ""Characters"": [ { ""CharacterName"": ""Dee"", ""CharacterImage"": ""dee"" } ] },
  { ""Name"": ""Gamma"", ""Characters"": [ { ""CharacterName"": ""Eve"", ""CharacterImage"": ""eve"" } ] },
  { ""Name"": ""Delta"", ""Characters"": [ { ""CharacterName"": ""Fay"", ""CharacterImage"": ""fay"" } ] } ],
  ""Questions"": [
  { ""Question"": ""Q1"", ""Anime"": ""Alpha"", ""RightAnswer"": 0, ""TranslateAnswer"": true, ""Answers"": [ ""Red"", ""Blue"", ""Green"", ""Gold"" ] },
  { ""Question"": ""Q2"", ""Anime"": ""Beta"", ""RightAnswer"": 0, ""Answers"": [ ""A"", ""B"", ""C"", ""D"" ] },
  { ""Question"": ""Q3"", ""Anime"": ""Gamma"", ""RightAnswer"": 0, ""Answers"": [ ""E"", ""F"", ""G"", ""H"" ] } ] }";

    public static readonly string[] Names = { "ann", "bob", "cid", "dee", "eve", "fay" };
    public static readonly string[] ToAnn = { "Play", "Series", "Anime 1", "Character 1" };

    static readonly string root = Directory.CreateTempSubdirectory("game-tests").FullName;
    static Game() => AppDomain.CurrentDomain.ProcessExit += (_, _) => Directory.Delete(root, true);

    readonly string dir = Directory.CreateDirectory(Path.Combine(root, Guid.NewGuid().ToString("N"))).FullName;
    public string Ads;

    /// <param name="hints">a saved hint count to start from, or none</param>
    public Game(string hints = null)
    {
        File.WriteAllText(Path.Combine(dir, "data.json"), Data);
        if (hints != null) File.WriteAllText(Path.Combine(dir, "PlayerPrefs.txt"), "Hints\t" + hints);
    }

    public string Prefs => File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt"));

    /// <summary>All that one start of the game printed for these commands, up to its end.</summary>
    public string Play(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add("data.json");
        if (Ads != null) start.Environment["ADS"] = Ads;
        using Process game = Process.Start(start);
        game.StandardInput.Write(string.Join("\n", commands) + "\n");
        game.StandardInput.Close();
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return output;
    }

    /// <summary>The screens printed: the first at the start, then one after each command.</summary>
    public static List<string> Screens(string output) => output.Split("== ").Skip(1).ToList();

    public static string Last(string output) => Screens(output).Last();

    public static List<string> Scenes(string output) => Screens(output).Select(s => s.Substring(0, s.IndexOf(' '))).ToList();

    /// <summary>Whether the screen shows this line, as printed, indent aside.</summary>
    public static bool Shows(string screen, string line) => screen.Split('\n').Any(l => l.Trim() == line);

    public static string[] With(string[] first, params string[] then) => first.Concat(then).ToArray();
}
