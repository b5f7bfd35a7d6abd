// Setup: own folder and Firebase file per test, the start's scene and player; helpers.
global using System;
global using System.Collections.Generic;
global using System.IO;
global using System.Linq;
global using Firebase;
global using Firebase.Auth;
global using Firebase.Database;
global using TMPro;
global using Unity.VisualScripting;
global using UnityEngine;
global using UnityEngine.UI;
global using Xunit;
global using static Xunit.Assert;
using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base for the test classes; the constructor and Dispose bracket each test with its own folder and
/// data file.
/// </summary>
public abstract class Fx : IDisposable
{
    /// <summary>
    /// U is the school path under which Account stores users, so tests address records as U + Uid +
    /// "/...".
    /// </summary>
    protected const string Mail = "ana@escola.pt", Pw = "segredo1", U = "Utilizadores/Porto/Escola Básica do Cerco/";
    protected static readonly string[] Books = { "Um Dia na Praia", "O Fundo do Mar", "A Poluição do Oceano" };
    /// <summary>
    /// Created by Open; Do goes through it, so every Do needs an Open first.
    /// </summary>
    protected Player P;
    /// <summary>
    /// Set by the latest Account call, so a second call points every later U + Uid path at the new
    /// account.
    /// </summary>
    protected string Uid;
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a fresh temp folder.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory("game").FullName;

    // Firebase's start goes on the thread pool; the scripts wait only 0.5 s for it.
    static Fx() => System.Threading.ThreadPool.SetMinThreads(16, 16);

    protected Fx()
    {
        // The current directory is set first, so relative files such as userSetting.txt are
        // written inside the test's folder.
        Directory.SetCurrentDirectory(dir);
        // The data file path is set before FirebaseServer.Load runs.
        Environment.SetEnvironmentVariable("FIREBASE_DATA_FILE", Path.Combine(dir, "db.json"));
        FirebaseServer.Load();
    }

    public void Dispose()
    {
        // The engine is unloaded and the current directory moved out of the folder before the
        // recursive delete removes the folder and all the test wrote.
        EngineHost.Unload();
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(dir, true);
    }

    // The start's scene, run until the city dropdown is filled.
    protected void Open()
    {
        FirebaseServer.Load();
        Scene.Load();
        // Each Open creates a new Player with settle 0.02, and the wait below uses the default 5
        // seconds.
        P = new Player { settle = 0.02f };
        Until(() => C<TMP_Dropdown>("CityDropdown").options.Count > 0);
    }

    /// <summary>
    /// Each line's result string is joined in order; callers such as G10 inspect the returned text.
    /// </summary>
    protected string Do(params string[] lines) => string.Concat(lines.Select(P.Do));
    /// <summary>
    /// Asserts that RunUntil reports the condition met within s seconds.
    /// </summary>
    protected static void Until(Func<bool> done, float s = 5) => True(EngineHost.RunUntil(done, s));
    protected static GameObject Go(string name) => Player.Find(name);
    protected static T C<T>(string name) => Go(name).GetComponent<T>();
    protected static string Txt(string name) => C<TMP_Text>(name).text;
    /// <summary>
    /// An object that cannot be found counts as off instead of throwing.
    /// </summary>
    protected static bool On(string name) => Go(name) is { } g && g.activeInHierarchy;
    protected static bool Can(string name) => C<Selectable>(name).interactable;
    protected static string Sprite(string name) => C<Image>(name).sprite.name;
    /// <summary>
    /// Passing true includes inactive objects in the search.
    /// </summary>
    protected static T Fo<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);
    protected static OptionsManager Opt => Fo<OptionsManager>();
    protected static Library Lib => Fo<Library>();
    protected static BookManager Bm => Fo<BookManager>();
    protected static AudioSource Src => Fo<AudioManager>().GetComponent<AudioSource>();
    /// <summary>
    /// Reads a private instance field by name, as the book tests do with BookManager's index and
    /// Pages.
    /// </summary>
    protected static object F(object o, string field) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    /// <summary>
    /// Blocks on the task's Result and returns the raw value, for example a long for stored
    /// numbers.
    /// </summary>
    protected static object Db(string path) => FirebaseDatabase.DefaultInstance.RootReference.Child(path).GetValueAsync().Result.Value;
    protected static void Set(string path, object v) => FirebaseDatabase.DefaultInstance.RootReference.Child(path).SetValueAsync(v).Wait();
    /// <summary>
    /// Compares with ==, and on failure shows the actual vector.
    /// </summary>
    protected static void Near(Vector3 want, Vector3 got) => True(want == got, got.ToString());
    /// <summary>
    /// EngineHost.Log is read while locked on the list itself.
    /// </summary>
    protected static bool Logged(string s) { lock (EngineHost.Log) return EngineHost.Log.Any(l => l.Contains(s)); }

    // `read` books: 4 pages read, no game done.
    protected void Account(string mail = Mail, int time = 100, bool confirm = true, params string[] read)
    {
        // The new user is signed out at once, so the scene opens with nobody logged in.
        Uid = FirebaseAuth.DefaultInstance.CreateUserWithEmailAndPasswordAsync(mail, Pw).Result.UserId;
        FirebaseAuth.DefaultInstance.SignOut();
        Set(U + Uid + "/Tempo de jogo", time);
        foreach (var b in read) Progress(b, 4, false, false, false);
        // Only a confirmed address can log in, as Login_popup_for_each_mistake shows with confirm:
        // false.
        if (confirm) FirebaseServer.ConfirmEmail(mail);
    }

    protected void Progress(string book, int pages, params bool[] games)
    {
        Set(U + Uid + "/" + book + "/Páginas", pages);
        // Reads games[0..2], so fewer than three flags throws IndexOutOfRangeException.
        for (int i = 0; i < 3; i++) Set(U + Uid + "/" + book + "/" + i, games[i]);
    }

    protected void Login(string mail = Mail)
    {
        Do("type LoginEmail " + mail, "type LoginPassword " + Pw, "click LoginButton");
        // A login counts as done once the help text switches to the menu help.
        Until(() => Opt.helpTxt.text == Opt.menuHelp);
    }

    protected void LoggedIn(int time = 100, Action before = null, params string[] read)
    {
        Account(time: time, read: read);
        // Runs after Account, so it can write extra data under the new Uid before the scene loads
        // it.
        before?.Invoke();
        Open();
        Login();
    }

    // Book n (1-based) on the tablet, at spread `index` (0 = pages 1-2).
    protected void Read(int n, int index = -1)
    {
        Do($"click CoverPrefab(Clone)#{n}", "click ReadBookButton");
        // At most 12 clicks; the default index of -1 stops on the first spread without any click.
        for (int k = 0; k < 12 && (int)F(Bm, "index") < index; k++) Do("click NextButton");
    }

    protected T Play<T>(int n, int index) where T : UniversalGameManager
    {
        LoggedIn(read: Books[n - 1]);
        Read(n, index);
        Do("click GameButton", "click IntroPlayButton");
        return Fo<T>();
    }

    // NAME#N when several share the name.
    protected static string Name(Component c)
    {
        var all = EngineHost.SceneObjects.Where(o => o.name == c.name).ToList();
        // For example, with three objects named X, the second one in SceneObjects order gives
        // "X#2".
        return all.Count > 1 ? c.name + "#" + (all.IndexOf(c.gameObject) + 1) : c.name;
    }

    protected void Pop(string popup, params string[] lines)
    {
        Do(lines);
        // Waits up to 3 s for the popup, then closes it with its "<popup>Close" button.
        Until(() => On(popup), 3);
        Do("click " + popup + "Close");
    }
}
