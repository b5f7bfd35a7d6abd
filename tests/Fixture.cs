// Shared setup: a fresh working folder and Firebase file per test, the start's scene and player, and short helpers.
global using System;
global using System.IO;
global using System.Collections.Generic;
global using System.Linq;
global using Firebase;
global using Firebase.Auth;
global using Firebase.Database;
global using TMPro;
global using UnityEngine;
global using UnityEngine.UI;
global using Xunit;
using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Fx : IDisposable
{
    protected const string Mail = "ana@escola.pt", Pw = "segredo1", U = "Utilizadores/Porto/Escola Básica do Cerco/";
    protected static readonly string[] Books = { "Um Dia na Praia", "O Fundo do Mar", "A Poluição do Oceano" };
    protected Player P;
    protected string Uid;
    readonly string dir = Directory.CreateTempSubdirectory("game").FullName;

    protected Fx()
    {
        Directory.SetCurrentDirectory(dir);
        Environment.SetEnvironmentVariable("FIREBASE_DATA_FILE", Path.Combine(dir, "db.json"));
        FirebaseServer.Load();
    }

    public void Dispose()
    {
        EngineHost.Unload();
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(dir, true);
    }

    /// <summary>Loads the start's scene and runs it until the city dropdown is filled.</summary>
    protected void Open()
    {
        FirebaseServer.Load();
        Scene.Load();
        P = new Player { settle = 0.02f };
        Until(() => C<TMP_Dropdown>("CityDropdown").options.Count > 0);
        P.Do("wait 0");
    }

    protected string Do(params string[] lines) => string.Concat(lines.Select(P.Do));
    protected static void Until(Func<bool> done, float s = 5) => Assert.True(EngineHost.RunUntil(done, s));
    protected static GameObject Go(string name) => Player.Find(name);
    protected static T C<T>(string name) => Go(name).GetComponent<T>();
    protected static string Txt(string name) => C<TMP_Text>(name).text;
    protected static bool On(string name) => Go(name) is { } g && g.activeInHierarchy;
    protected static T Fo<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);
    protected static OptionsManager Opt => Fo<OptionsManager>();
    protected static Library Lib => Fo<Library>();
    protected static BookManager Bm => Fo<BookManager>();
    protected static AudioSource Src => Fo<AudioManager>().GetComponent<AudioSource>();
    protected static object F(object o, string field)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is { } f) return f.GetValue(o);
        throw new MissingFieldException(field);
    }
    protected static object Db(string path) => FirebaseDatabase.DefaultInstance.RootReference.Child(path).GetValueAsync().Result.Value;
    protected static void Set(string path, object v) => FirebaseDatabase.DefaultInstance.RootReference.Child(path).SetValueAsync(v).Wait();
    protected static void Near(Vector3 want, Vector3 got) => Assert.True(want == got, $"{want} != {got}");
    protected static bool Logged(string s) { lock (EngineHost.Log) return EngineHost.Log.Any(l => l.Contains(s)); }

    /// <summary>An account in Porto, confirmed unless told; `read` books get all 4 pages read and no game done.</summary>
    protected string Account(string mail = Mail, int time = 100, bool confirm = true, params string[] read)
    {
        var auth = FirebaseAuth.DefaultInstance;
        Uid = auth.CreateUserWithEmailAndPasswordAsync(mail, Pw).Result.UserId;
        auth.SignOut();
        Set(U + Uid + "/Tempo de jogo", time);
        foreach (var b in read) Progress(b, 4, false, false, false);
        if (confirm) FirebaseServer.ConfirmEmail(mail);
        return Uid;
    }

    protected void Progress(string book, int pages, params bool[] games)
    {
        Set(U + Uid + "/" + book + "/Páginas", pages);
        for (int i = 0; i < 3; i++) Set(U + Uid + "/" + book + "/" + i, games[i]);
    }

    protected void Login(string mail = Mail, string pw = Pw)
    {
        Do("type LoginEmail " + mail, "type LoginPassword " + pw, "click LoginButton");
        Until(() => Opt.helpTxt.text == Opt.menuHelp);
    }

    /// <summary>Logged in: opens book n (1-based) on the tablet and turns to page spread `index` (0 = pages 1-2).</summary>
    protected void Read(int n, int index = -1)
    {
        Do($"click CoverPrefab(Clone)#{n}", "click ReadBookButton");
        for (int k = 0; k < 12 && (int)F(Bm, "index") < index; k++) Do("click NextButton");
    }

    /// <summary>A logged-in player with book n read, playing the game on spread `index`.</summary>
    protected T Play<T>(int n, int index) where T : UniversalGameManager
    {
        Account(read: Books[n - 1]);
        Open();
        Login();
        Read(n, index);
        Do("click GameButton", "click IntroPlayButton");
        return Fo<T>();
    }

    /// <summary>The player's name for a scene object (NAME#N when several share its name).</summary>
    protected static string Name(GameObject g)
    {
        var all = EngineHost.SceneObjects.Where(o => o.name == g.name).ToList();
        return all.Count > 1 ? g.name + "#" + (all.IndexOf(g) + 1) : g.name;
    }

    /// <summary>Waits for the popup, then closes it with its button.</summary>
    protected void Pop(string popup)
    {
        Until(() => On(popup), 3);
        Do("click " + popup + "Close");
    }
}
