// G21-G27: options, sound, onboarding, tooltips, links, spinner, OnValidate.
public class Ui : Fx
{
    [Fact]
    public void G21_options_slide_resize_help()
    {
        Open();
        var panel = (RectTransform)Opt.options;
        Do("click OptionsButton");
        // The panel slides into place, so the test polls for the Main state before reading its
        // position.
        Until(() => Opt.state == global::Options.Main, 1);
        Near(new Vector3(200, 0), panel.localPosition);
        True(Quaternion.Euler(0, 0, 180) == Opt.optsBtn.localRotation && On("MainOptions"));
        // Each view sets its own panel size. Help has no back button, so the loop ends with the
        // help view still open.
        foreach (var (view, size) in new[] { ("Sound", new Vector2(300, 100)), ("Screen", new Vector2(500, 300)), ("Help", new Vector2(500, 400)) })
        {
            Do($"click {view}OptionsButton");
            Until(() => On(view == "Help" ? "HelpView" : view + "Options"), 1);
            Near(size, panel.sizeDelta);
            if (view != "Help") Do($"click {view}BackButton");
            Until(() => On(view == "Help" ? "HelpView" : "MainOptions"), 1);
        }
        Equal(Opt.loginHelp, Txt("HelpText"));
        Do("click ReadHelpButton");
        // Reading the help plays the login narration on the shared source.
        Equal((true, "ajuda_login"), (Src.isPlaying, Src.clip.name));
        Do("click RegisterButton");
        // Switching to the register help changes both the text and the narration.
        Equal((Opt.registerHelp, "ajuda_registo"), (Txt("HelpText"), Opt.currNarr.name));
        Opt.ChangeHelp(4); // no such help: ignored
        Equal(Opt.registerHelp, Txt("HelpText"));
        Do("click OptionsButton");
        Until(() => Opt.state == global::Options.Closed, 1);
        // Closing slides the panel to x = -200, resets the button rotation and hides the help
        // view.
        Near(new Vector3(-200, 0), panel.localPosition);
        True(Quaternion.identity == Opt.optsBtn.localRotation && !On("HelpView"));
    }

    [Fact]
    public void G22_volume_mute_named_sounds()
    {
        Open();
        var a = Fo<AudioManager>();
        var music = a.sounds.Find(s => s.name == "Musica").src;
        Do("click OptionsButton");
        Until(() => On("MainOptions"), 1);
        Do("click SoundOptionsButton");
        Until(() => On("SoundOptions"), 1);
        // Stops every sound first, so the music is not already playing when the slider is set.
        a.StopAll();
        Do("slide VolumeSlider 0.5", "click PlayMusicButton");
        // The slider value 0.5 is stored as the settings volume and applied to the music source.
        Equal((0.5f, true, 0.5f), (a.soundSettingsVolume, music.isPlaying, music.volume));
        Do("click MuteButton");
        // Mute zeroes the music volume and swaps the mute and unmute buttons. Unmute then restores
        // 0.5.
        Equal((0f, false, true), (music.volume, On("MuteButton"), On("UnmuteButton")));
        Do("click UnmuteButton");
        Equal((0.5f, true, false), (music.volume, On("MuteButton"), On("UnmuteButton")));
        Do("click StopMusicButton");
        False(music.isPlaying);
        // With both an exclusive sound and the music started, mute must still silence the music.
        a.ExclusivePlay("Clique");
        a.Play("Musica");
        Do("click MuteButton");
        Equal(0f, music.volume); // not only the exclusive sound
        Do("click UnmuteButton", "click StopMusicButton");
        // "Buzina" is not in the sound list, so Play, ExclusivePlay and Stop each log one line,
        // three in all.
        a.Play("Buzina");
        a.ExclusivePlay("Buzina");
        a.Stop("Buzina");
        Equal(3, EngineHost.Log.Count(l => l.StartsWith("Buzina Sound could not be found")));
    }

    [Fact]
    public void G23_onboarding()
    {
        LoggedIn(time: 0);
        var dots = Go("OnboardingDots").transform;
        // Checks page i: exactly three dots, only the current one with green 191, the page sprite
        // named tutorial_1 to tutorial_3, and the four button flags.
        void Board(int i, bool prev, bool next, bool narrate, bool close)
        {
            Equal(3, dots.childCount);
            // Converting to Color32 turns the float channel into a byte, so the highlight compares
            // as 191 against 255.
            for (int d = 0; d < 3; d++) Equal(d == i ? 191 : 255, ((Color32)dots.GetChild(d).GetComponent<Image>().color).g);
            Equal(("tutorial_" + (i + 1), prev, next, narrate, close),
                (Sprite("OnboardingPage"), Can("OnboardingPrev"), Can("OnboardingNext"), Can("OnboardingNarrate"), Can("OnboardingClose")));
        }
        False(On("MenuCanvas"));
        Board(0, false, true, true, false);
        Do("click OnboardingNarrate");
        Equal((true, "tutorial_1"), (Src.isPlaying, Src.clip.name));
        Do("click OnboardingNext");
        Board(1, true, true, true, false);
        // Moving to the next page stops the narration.
        False(Src.isPlaying);
        Do("click OnboardingNext");
        // The last page offers neither next nor narration, only close.
        Board(2, true, false, false, true);
        Do("click OnboardingPrev");
        Board(1, true, true, true, false);
        Do("click OnboardingNext", "click OnboardingClose");
        True(On("MenuCanvas") && !On("Onboarding"));
        Do("click LogoutButton");
        Login();
        Board(0, false, true, true, false); // shown again, with its own dots
    }

    [Fact]
    public void G24_tooltips()
    {
        Open();
        var hover = Go("Hover");
        Do("point LoginButton");
        Equal((true, "Entrar"), (hover.activeSelf, Txt("HoverLabel")));
        Do("point LoginEmail");
        False(hover.activeSelf);
        Do("point RegisterButton", "click RegisterButton");
        // Clicking hides the tooltip and empties its label.
        Equal((false, ""), (hover.activeSelf, Txt("HoverLabel")));
        // Adds a new object whose Hover variable is blank. Awake is sent again so Hover picks the
        // object up, and the label falls back to the object's name.
        new GameObject("Tartaruga").AddComponent<Variables>().declarations.Set("Hover", " ");
        EngineHost.Send(Fo<Hover>(), "Awake");
        Do("point Tartaruga");
        Equal("Tartaruga", Txt("HoverLabel"));
        Input.mousePosition = new Vector3(1900, 10);
        Do("wait 0.05");
        // A pointer at (1900, 10), near the right edge, leaves the tooltip at (1809, 35).
        Near(new Vector3(1809, 35), hover.transform.position); // kept inside the screen
    }

    [Fact]
    public void G25_link_under_the_pointer()
    {
        Open();
        Do("click RegisterButton", "click TermsText");
        True(Logged("OpenURL: https://termos.example/condicoes"));
        // The log is shared, so it is cleared under its lock before the second check.
        lock (EngineHost.Log) EngineHost.Log.Clear();
        Do("drag TermsText -250 0", "click TermsText"); // over "Aceito"
        False(Logged("OpenURL"));
    }

    [Fact]
    public void G26_hit_threshold_and_spinner()
    {
        Open();
        // A threshold of 1 lets only fully opaque pixels of the options button take clicks.
        Equal(1f, C<Image>("OptionsButton").alphaHitTestMinimumThreshold);
        // An object without an image still gets the component, and it logs the Read/Write hint
        // with the object's name.
        new GameObject("SemImagem").AddComponent<AlphaHitTestThresholdMaximizer>();
        Do("wait 0.05");
        True(Logged("Enable Read/Write for SemImagem"));
        // Choosing a city shows the school spinner, which turns by -5 degrees around z on each
        // frame.
        Do("click RegisterButton", "choose CityDropdown 1");
        var spin = Go("SchoolLoading").transform;
        var before = spin.localRotation;
        EngineHost.Frame();
        True(before * Quaternion.Euler(0, 0, -5) == spin.localRotation);
    }

    [Fact]
    public void G27_on_validate()
    {
        Open();
        // Builds a sound with a blank name and zero volume and pitch, for OnValidate to fill in.
        Sound S(string clip) => new Sound { name = " ", clip = new AudioClip { name = clip }, volume = 0, pitch = 0 };
        var a = Fo<AudioManager>();
        a.sounds.Add(S("onda"));
        var bc = Lib.backCover;
        bc.gameObjects = new GameObject[2];
        // GetUninitializedObject creates a Page without running any constructor.
        var page = (Page)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(Page));
        page.Narration = S("narracao");
        var book = EngineHost.LoadAsset<BookScriptableObject>("Livro", b => { b.Games = new UniversalGameManager[1]; b.Pages.Add(page); });
        Equal("Livro", book.Title);
        book.Title = "";
        var jobs = (JobsKeyboard)Lib.Books[1].Games[1];
        jobs.jobs.Add(new Job { name = "pescador" });
        var game = Lib.Books[0].Games[1];
        game.title = " ";
        var ob = Fo<Onboarding>();
        var board = ((List<Onboarding.Board>)F(ob, "boards"))[0];
        board.narration = S("tutorial");
        board.narration.name = "";
        // Sends OnValidate to each object. The asserts expect sound and page names taken from
        // their clips, three back-cover slots and three games, the title reset to "Livro", the job
        // uppercased and the blank game title replaced.
        foreach (var o in new UnityEngine.Object[] { a, bc, book, jobs, game, ob }) EngineHost.Send(o, "OnValidate");
        Equal(("onda", 3, "Livro", 3, "narracao", "PESCADOR", "ComprasGame"),
            (a.sounds[^1].name, bc.gameObjects.Length, book.Title, book.Games.Length, page.Narration.name, jobs.jobs[^1].name, game.title));
        // The board narration takes its clip's name, a volume of 0.25 and a pitch of 1.
        Equal(("tutorial", 0.25f, 1f), (board.narration.name, board.narration.volume, board.narration.pitch));
    }
}
