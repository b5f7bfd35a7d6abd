// The scene as the Unity editor would have saved it, built in code on the engine stand-in: every object the
// scripts look up or hold, wired as the inspector would. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene in code and hands it to EngineHost.Load. It creates a camera, the audio
/// manager, the options canvas, the login, recovery and registration screens, the onboarding
/// boards, the menu and a hover label. The menu holds the shelf, the book tablet, back covers,
/// books and their games. Objects come from Obj and the small builders at the end, under names that
/// Player commands can address. They reach script fields by direct assignment or, for private
/// serialized fields, through Wire's reflection. Build order matters, because later builders read
/// statics filled earlier.
/// </summary>
public static class Scene
{
    /// <summary>
    /// These three statics are shared with builders that run later in Build. Game builders hand cam
    /// to their games, and options and audio are captured by button listeners and assigned into
    /// other scripts.
    /// </summary>
    static Camera cam;
    static AudioManager audio;
    static OptionsManager options;

    /// <summary>Loads the scene: the login screen, the menu (hidden until login), options, tooltip, onboarding.</summary>
    public static void Load() => EngineHost.Load(Build);

    static void Build()
    {
        // The camera is centred on (960, 540) with an orthographic size of 540, half of a
        // 1080-unit view height. Its z of -10 keeps objects at z 0 in front of it. The canvases
        // are also placed at (960, 540), so their local origins sit at the view centre.
        cam = Obj("MainCamera", null, 960, 540).AddComponent<Camera>();
        cam.transform.position = new Vector3(960, 540, -10);
        cam.orthographic = true;
        cam.orthographicSize = 540;

        // The AudioManager carries its own AudioSource. Of the two sounds, Musica loops and Clique
        // does not, and both names are the ones played later by option buttons.
        audio = Obj("AudioManager", null).AddComponent<AudioManager>();
        audio.gameObject.AddComponent<AudioSource>();
        audio.sounds = new List<Sound> { Snd("Musica", true), Snd("Clique") };

        // Options are built before the auth and menu screens, so options.optsBtn is already set
        // when BuildTablet reads it.
        Transform optCanvas = Canvas("OptionsCanvas", true);
        options = Obj("OptionsManager", optCanvas).AddComponent<OptionsManager>();
        BuildOptions(optCanvas);

        // FirebaseManager is a root object outside every canvas.
        var firebase = Obj("FirebaseManager", null).AddComponent<FirebaseManager>();
        Transform auth = Canvas("AuthCanvas", true);
        // The menu canvas starts inactive, while the auth canvas starts active.
        Transform menu = Canvas("MenuCanvas", false);
        BuildAuth(firebase, auth);
        // Onboarding is built before the Wire call that follows, because FirebaseManager receives
        // it there with both canvases.
        var onboarding = BuildOnboarding(menu.gameObject);
        Wire(firebase, ("authCanvas", auth.gameObject), ("menuCanvas", menu.gameObject), ("onboarding", onboarding));
        BuildMenu(menu);

        // Hover is built last as a root object with a layout group and a single label child.
        var hover = Obj("Hover", null);
        // The label gets 8 units of padding left and right and 4 top and bottom inside a 240 by 40
        // box.
        hover.AddComponent<HorizontalLayoutGroup>().padding = new RectOffset { left = 8, right = 8, top = 4, bottom = 4 };
        ((RectTransform)hover.transform).sizeDelta = new Vector2(240, 40);
        Text("HoverLabel", hover.transform, "");
        hover.AddComponent<Hover>();
    }

    static void BuildOptions(Transform canvas)
    {
        // The options panel is 250 by 100 and sits 200 units left of the canvas centre.
        var panel = Obj("OptionsPanel", canvas, -200, 0);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(250, 100);
        // Relative to the canvas centre, (-880, 480) is the top-left corner area. A click toggles
        // the panel, then plays the Clique sound.
        var btn = Btn("OptionsButton", canvas, () => { options.ToggleOptions(); audio.Play("Clique"); }, "Opções", -880, 480);
        btn.gameObject.AddComponent<Image>();
        btn.gameObject.AddComponent<AlphaHitTestThresholdMaximizer>();
        var main = Obj("MainOptions", panel.transform);
        // Each main-options button switches OptionsManager to a named state. The back buttons
        // return with the string main.
        Btn("SoundOptionsButton", main.transform, () => options.SwitchState("sound"), "Som");
        Btn("ScreenOptionsButton", main.transform, () => options.SwitchState("screen"), "Ecrã");
        Btn("HelpOptionsButton", main.transform, () => options.SwitchState("help"), "Ajuda");
        // The sound, screen and help sub-views all start hidden; only MainOptions is active within
        // the panel.
        var sound = Obj("SoundOptions", panel.transform, 0, 0, false);
        var slider = Obj("VolumeSlider", sound.transform).AddComponent<Slider>();
        // The volume slider starts at 1.
        slider.value = 1;
        // Mute and unmute get no onClick listener here; they only go to AudioManager below. Unmute
        // starts hidden.
        var mute = Btn("MuteButton", sound.transform, null, "Silenciar");
        var unmute = Btn("UnmuteButton", sound.transform, null, "Ligar o som");
        unmute.gameObject.SetActive(false);
        Btn("PlayMusicButton", sound.transform, () => audio.ExclusivePlay("Musica"), "Música");
        Btn("StopMusicButton", sound.transform, () => audio.Stop("Musica"), "Parar a música");
        Btn("SoundBackButton", sound.transform, () => options.SwitchState("main"), "Voltar");
        var screen = Obj("ScreenOptions", panel.transform, 0, 0, false);
        Btn("ScreenBackButton", screen.transform, () => options.SwitchState("main"), "Voltar");
        var help = Obj("HelpView", panel.transform, 0, 0, false);
        var helpTxt = Text("HelpText", help.transform, "");
        Btn("ReadHelpButton", help.transform, () => options.ReadHelp(), "Ler a ajuda");
        Btn("HelpBackButton", help.transform, () => options.SwitchState("main"), "Voltar");

        // These fields are assigned directly, unlike the private ones that go through Wire.
        audio.volumeSlider = slider;
        audio.muteMusicBtn = mute;
        audio.unmuteMusicBtn = unmute;
        options.options = panel.transform;
        options.optsBtn = btn.transform;
        options.mainOpts = main.transform;
        options.soundOpts = sound.transform;
        options.screenOpts = screen.transform;
        options.help = help.transform;
        options.helpTxt = helpTxt;
        options.audioManager = audio;
        // The three help texts are menu, login and registration. Each narration Sound gets a clip,
        // since Snd defaults to withClip.
        options.menuHelp = "Escolhe um livro na estante para o ler no tablet.";
        options.loginHelp = "Escreve o teu e-mail e a tua senha e carrega em Entrar.";
        options.registerHelp = "Preenche os campos, escolhe o município e a escola e aceita os termos.";
        options.menuNarr = Snd("ajuda_menu");
        options.loginNarr = Snd("ajuda_login");
        options.registerNarr = Snd("ajuda_registo");
    }

    static void BuildAuth(FirebaseManager fm, Transform auth)
    {
        var login = Obj("LoginUI", auth);
        // Selecting each field calls the matching FirebaseManager method through the Field
        // helper's onSelect listener.
        var email = Field("LoginEmail", login.transform, fm.LoginEmailSelected);
        var pass = Field("LoginPassword", login.transform, fm.LoginPasswordSelected);
        var remember = Obj("RememberToggle", login.transform).AddComponent<Toggle>();
        var loginBtn = Btn("LoginButton", login.transform, fm.OnLoginButtonClick, "Entrar");
        // Recovery and registration start hidden; the buttons below swap which auth view is
        // active.
        var forgot = Obj("ForgotUI", auth, 0, 0, false);
        var register = Obj("RegisterUI", auth, 0, 0, false);
        Btn("ForgotButton", login.transform, () => { login.SetActive(false); forgot.SetActive(true); }, "Esqueci-me da senha");
        // Opening registration also switches the options help to Helps.Register. The registration
        // back button switches it back to Helps.Login.
        Btn("RegisterButton", login.transform, () => { login.SetActive(false); register.SetActive(true); options.ChangeHelp(Helps.Register); }, "Criar conta");
        Btn("CloseButton", login.transform, fm.Close, "Fechar");

        var forgotEmail = Field("ForgotEmail", forgot.transform, null);
        Btn("SendResetButton", forgot.transform, fm.ForgotPasswordButtonClick, "Enviar");
        Btn("ForgotBackButton", forgot.transform, () => { forgot.SetActive(false); login.SetActive(true); }, "Voltar");

        var regEmail = Field("RegisterEmail", register.transform, fm.RegisterEmailSelected);
        var regPass = Field("RegisterPassword", register.transform, fm.RegisterPasswordSelected);
        var regConf = Field("RegisterConfPass", register.transform, fm.RegisterConfPassSelected);
        // Any change of the city dropdown calls CallSchools, and the new index is discarded.
        var city = Dropdown("CityDropdown", register.transform);
        city.onValueChanged.AddListener(_ => fm.CallSchools());
        var school = Dropdown("SchoolDropdown", register.transform);
        // A hidden loading spinner with speed 5 sits under the school dropdown.
        var spin = Obj("SchoolLoading", school.transform, 0, 0, false).AddComponent<LoadingSpin>();
        spin.speed = 5;
        var terms = Obj("TermsToggle", register.transform).AddComponent<Toggle>();
        // The terms text holds a link tag. A PointerClick trigger passes the text to
        // TMP_Links.OpenLink, so Player's click reaches it through the EventTrigger path.
        var termsText = Text("TermsText", register.transform, "Aceito os <link=\"https://termos.example/condicoes\">termos e condições</link>", 0, -300);
        ((RectTransform)termsText.transform).sizeDelta = new Vector2(560, 40);
        var links = termsText.gameObject.AddComponent<TMP_Links>();
        Trigger(termsText.gameObject, EventTriggerType.PointerClick, () => links.OpenLink(termsText));
        Btn("CreateAccountButton", register.transform, fm.OnCreateAccountButtonClick, "Criar conta");
        Btn("RegisterBackButton", register.transform, () => { register.SetActive(false); login.SetActive(true); options.ChangeHelp(Helps.Login); }, "Voltar");

        // Wire sets these private fields by name. The city and school dropdowns each fill two
        // fields, and every popup starts hidden with a button that hides it again.
        Wire(fm, ("loginEmail", email), ("loginPassword", pass), ("loginButton", loginBtn), ("rememberToggle", remember),
            ("registerEmail", regEmail), ("registerPassword", regPass), ("registerConfPass", regConf),
            ("registerCity", city), ("registerSchool", school), ("citiesDropdown", city), ("schoolsDropdown", school),
            ("termsAndConditions", terms), ("loginUI", login), ("registerUI", register), ("forgorPassEmail", forgotEmail),
            ("popupInternet", Popup(auth, "PopupInternet", "Sem ligação à internet.")),
            ("popupConfirmEmail", Popup(auth, "PopupConfirmEmail", "Enviámos-te um e-mail: abre-o e segue a ligação que lá está.")),
            ("popupUnconfirmedEmail", Popup(auth, "PopupUnconfirmedEmail", "O teu e-mail ainda não foi confirmado.")),
            ("popupInvalidEmail", Popup(auth, "PopupInvalidEmail", "E-mail inválido ou desconhecido.")),
            ("popupInvalidPass", Popup(auth, "PopupInvalidPass", "A senha tem de ter pelo menos 6 caracteres.")),
            ("popupDifferentPass", Popup(auth, "PopupDifferentPass", "As senhas não são iguais.")),
            ("popupEmptySpaces", Popup(auth, "PopupEmptySpaces", "Preenche todos os campos.")),
            ("popupWrongPass", Popup(auth, "PopupWrongPass", "Senha errada.")),
            ("popupExistingEmail", Popup(auth, "PopupExistingEmail", "Esse e-mail já tem conta.")),
            ("popupAcceptTerms", Popup(auth, "PopupAcceptTerms", "Tens de aceitar os termos e condições.")),
            ("popupResetPass", Popup(auth, "PopupResetPass", "Enviámos-te um e-mail para mudares a senha.")));
    }

    static GameObject BuildOnboarding(GameObject menuCanvas)
    {
        // The onboarding root is hidden at (960, 540), outside the menu canvas, which it receives
        // as menuCanvas.
        var go = Obj("Onboarding", null, 960, 540, false);
        var ob = go.AddComponent<Onboarding>();
        var boards = new List<Onboarding.Board>();
        // There are three boards, each with an illustration sprite. The third has an empty
        // narration name and no clip, so it is a silent slot.
        for (int i = 1; i <= 3; i++)
            boards.Add(new Onboarding.Board { illustration = Sprite("tutorial_" + i), narration = Snd(i == 3 ? "" : "tutorial_" + i, false, i != 3) });
        // The dot image is turned into an asset, to be used as the dot field.
        var dot = Obj("DotPrefab", null).AddComponent<Image>();
        EngineHost.MakeAsset(dot.gameObject);
        // The navigation buttons are bound to the Onboarding methods, and the close button goes
        // into the check field.
        Wire(ob, ("boards", boards), ("page", Obj("OnboardingPage", go.transform).AddComponent<Image>()),
            ("prev", Btn("OnboardingPrev", go.transform, ob.Prev)), ("next", Btn("OnboardingNext", go.transform, ob.Next)),
            ("narrate", Btn("OnboardingNarrate", go.transform, ob.Narrate)), ("check", Btn("OnboardingClose", go.transform, ob.Close)),
            ("audioManager", audio), ("dots", Obj("OnboardingDots", go.transform).transform), ("dot", dot), ("menuCanvas", menuCanvas));
        return go;
    }

    static void BuildMenu(Transform menu)
    {
        // The shelf object holds the Library script, a BoxCollider2D and a Hover variable.
        var shelf = Obj("Shelf", menu);
        var library = shelf.AddComponent<Library>();
        // Library gets this collider as shelfButton. The collider is also what lets Player's click
        // send OnMouseUpAsButton, since Hit requires an enabled 2D collider.
        var shelfCollider = shelf.AddComponent<BoxCollider2D>();
        shelf.AddComponent<Variables>().declarations.Set("Hover", "Abrir Estante");
        // The scroll view sits 1080 units below the canvas centre, one full view height.
        var scroll = Obj("ShelfScroll", menu, 0, -1080).AddComponent<ScrollRect>();
        var content = Obj("ShelfContent", scroll.transform);
        var img = Obj("ShelfImage", menu).AddComponent<Image>();
        img.gameObject.AddComponent<AlphaHitTestThresholdMaximizer>();

        // The shelf and cover prefabs become assets. The cover has a fill image child and a hidden
        // lock image child.
        var shelfPrefab = Obj("ShelfPrefab", null);
        EngineHost.MakeAsset(shelfPrefab);
        var cover = Obj("CoverPrefab", null).AddComponent<Image>();
        Obj("CoverFill", cover.transform).AddComponent<Image>();
        Obj("CoverLock", cover.transform, 0, 0, false).AddComponent<Image>();
        EngineHost.MakeAsset(cover.gameObject);

        // The blackout and the full cover inside it both start hidden. The read button is a child
        // of the full cover.
        var blackout = Obj("MenuBlackout", menu, 0, 0, false);
        var fullCover = Obj("FullCover", blackout.transform, -400, 0, false).AddComponent<Image>();
        Btn("ReadBookButton", fullCover.transform, library.Read, "Ler o livro");
        // With withTitle false, this back cover starts active and has no title text.
        var backCover = BackCover("Cover", fullCover.transform, false);
        // The logout button sits in the top-right area, mirroring the options button.
        Btn("LogoutButton", menu, library.LogOut, "Sair", 880, 480).gameObject.AddComponent<Image>();

        // Library receives the four books and the tablet built below, plus every shelf and cover
        // reference.
        library.Books = new List<BookScriptableObject>(BuildBooks());
        library.PDA = BuildTablet(menu, library);
        library.shelfButton = shelfCollider;
        library.shelves = content.transform;
        library.shelfPrefab = shelfPrefab.transform;
        library.coverPrefab = cover;
        library.fullCover = fullCover;
        library.backCover = backCover;
        library.scrollView = scroll;
        library.blackout = blackout;
        library.hoverTarget = shelf;
    }

    static BookManager BuildTablet(Transform menu, Library library)
    {
        // The tablet starts 1850 units left of the canvas centre.
        var pda = Obj("PDA", menu, -1850, 0);
        pda.AddComponent<Image>();
        var bm = pda.AddComponent<BookManager>();
        var screen = Obj("PDAScreen", pda.transform);
        // A y scale of 0 gives the tablet screen zero height at start.
        screen.transform.localScale = new Vector3(0.5f, 0, 1);
        // The page is 800 by 600 and starts hidden. Its ZoomDrag needs the menu canvas.
        var page = Obj("Page", screen.transform, 0, 0, false).AddComponent<Image>();
        ((RectTransform)page.transform).sizeDelta = new Vector2(800, 600);
        var zoom = page.gameObject.AddComponent<ZoomDrag>();
        zoom.canvas = menu.GetComponent<Canvas>();
        // This back cover has a title, so it starts hidden.
        bm.backCoverManager = BackCover("Book", screen.transform, true);
        bm.audioManager = audio;
        bm.optionsBtn = options.optsBtn.gameObject;
        bm.power = Btn("PowerButton", pda.transform, library.ClosePDA, "Desligar");
        bm.screen = screen.transform;
        // The cooldown field is set to 3.
        bm.cooldown = 3;
        bm.page = page;
        bm.prev = Btn("PrevButton", screen.transform, bm.Prev, "Página anterior");
        bm.next = Btn("NextButton", screen.transform, bm.Next, "Página seguinte");
        bm.leftPageNum = Text("LeftPageNum", screen.transform, "");
        bm.rightPageNum = Text("RightPageNum", screen.transform, "");
        // The proceed warning is hidden, with a fixed text child.
        bm.proceed = Obj("ProceedWarning", screen.transform, 0, 0, false);
        Text("ProceedText", bm.proceed.transform, "Ainda há um jogo por fazer nestas páginas. Carrega outra vez para avançar.");
        bm.readBtn = Btn("NarrateButton", screen.transform, bm.Narrate, "Ouvir");
        bm.zoomBtn = Btn("ZoomButton", screen.transform, bm.ToggleZoom, "Zoom");
        bm.gameBtn = Btn("GameButton", screen.transform, bm.OpenGame, "Jogar");
        Btn("CloseBookButton", screen.transform, bm.CloseBook, "Fechar o livro");
        // The game blackout and the three game panels are children of the menu canvas and all
        // start hidden.
        bm.blackout = Obj("GameBlackout", menu, 0, 0, false);
        bm.gameIntro = Panel(menu, "GameIntro", "IntroTitle", "IntroBody");
        Btn("IntroPlayButton", bm.gameIntro.transform, bm.PlayGame, "Jogar");
        Btn("IntroCloseButton", bm.gameIntro.transform, bm.CloseGame, "Fechar");
        bm.gameWin = Panel(menu, "GameWin", "WinTitle", "WinBody");
        // Passing true includes inactive children, which is needed because the panel is hidden.
        // The first TMP_Text found is the heading, since Panel creates it before the body.
        bm.gameWin.GetComponentInChildren<TMP_Text>(true).text = "Parabéns!";
        Btn("WinCloseButton", bm.gameWin.transform, bm.CloseGame, "Fechar");
        bm.gameLose = Panel(menu, "GameLose", "LoseTitle", "LoseBody");
        bm.gameLose.GetComponentInChildren<TMP_Text>(true).text = "Oh não!";
        Btn("LoseRetryButton", bm.gameLose.transform, bm.PlayGame, "Tentar outra vez");
        Btn("LoseCloseButton", bm.gameLose.transform, bm.CloseGame, "Fechar");
        return bm;
    }

    /// <summary>
    /// Names are built from prefix, so Cover and Book give separate sets such as CoverMedal and
    /// BookMedal.
    /// </summary>
    static BackCoverManager BackCover(string prefix, Transform parent, bool withTitle)
    {
        var go = Obj(prefix + "BackCover", parent, 400, 0, !withTitle);
        var bc = go.AddComponent<BackCoverManager>();
        if (withTitle) bc.title = Text(prefix + "BackTitle", go.transform, "");
        bc.medalSlot = Obj(prefix + "Medal", go.transform).AddComponent<Image>();
        bc.infoBox = Obj(prefix + "InfoBox", go.transform).transform;
        // The info box starts at zero scale, hidden by size rather than by active state.
        bc.infoBox.localScale = Vector3.zero;
        // There are three game rows, one per game slot of a book. Each has a name text, a page
        // text and a status image.
        bc.gameObjects = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            bc.gameObjects[i] = Obj(prefix + "Game" + (i + 1), bc.infoBox);
            Text(prefix + "Game" + (i + 1) + "Name", bc.gameObjects[i].transform, "");
            Text(prefix + "Game" + (i + 1) + "Page", bc.gameObjects[i].transform, "");
            Obj(prefix + "Game" + (i + 1) + "Status", bc.gameObjects[i].transform).AddComponent<Image>();
        }
        (bc.medalEmpty, bc.medalBronze, bc.medalSilver, bc.medalGold) = (Sprite("medalha_vazia"), Sprite("medalha_bronze"), Sprite("medalha_prata"), Sprite("medalha_ouro"));
        (bc.done, bc.notDone) = (Sprite("feito"), Sprite("por_fazer"));
        // Progress runs from 0 to 100.
        bc.progress = Obj(prefix + "Progress", go.transform).AddComponent<Slider>();
        bc.progress.maxValue = 100;
        Text(prefix + "ProgressText", bc.progress.transform, "");
        // The info button toggles the info box through ToggleInfo.
        bc.info = Btn(prefix + "InfoButton", go.transform, bc.ToggleInfo, "Informação");
        return bc;
    }

    static BookScriptableObject[] BuildBooks()
    {
        // There are seven game instances, each placed on a page number. Compras and LixoNoOceano
        // are each shared by two books, and the puzzle has no extra parts.
        var atividades = Game<Atividades>("Atividades", "Atividades na Praia", 2, BuildAtividades);
        var compras = Game<Compras>("Compras", "Ida às Compras", 4, BuildCompras);
        var duas = Game<DuasEspecies>("DuasEspecies", "Duas Espécies", 6, BuildDuasEspecies);
        var ocean = Game<OceanDrag>("OceanDrag", "Zonas do Oceano", 2, BuildOceanDrag);
        var jobs = Game<JobsKeyboard>("JobsKeyboard", "Profissões do Mar", 4, BuildJobs);
        var lixo = Game<LixoNoOceano>("LixoNoOceano", "Lixo no Oceano", 6, BuildLixo);
        var puzzle = Game<PuzzleDaPoluicao>("PuzzleDaPoluicao", "Puzzle da Poluição", 2, null);
        return new[]
        {
            Book("Um Dia na Praia", 4, atividades, compras, duas),
            Book("O Fundo do Mar", 4, ocean, jobs, lixo),
            Book("A Poluição do Oceano", 4, puzzle, compras, lixo),
            Book("O Recife de Coral", 0, null, null, null),
        };
    }

    static BookScriptableObject Book(string name, int pages, params UniversalGameManager[] games) =>
        EngineHost.LoadAsset<BookScriptableObject>(name, b =>
        {
            // The name becomes an asset key, so Um Dia na Praia gives um_dia_na_praia and its
            // first page sprite is um_dia_na_praia_p1.
            string key = name.Replace(" ", "_").ToLower();
            for (int i = 0; i < pages; i++)
            {
                // Pages are created without running a constructor, so every field keeps its
                // default until Image and Narration are set.
                var page = (Page)RuntimeHelpers.GetUninitializedObject(typeof(Page));
                page.Image = Sprite(key + "_p" + (i + 1));
                // Even indexes get a narration clip, which for four pages means pages 1 and 3. Odd
                // ones get a silent Sound with an empty name.
                page.Narration = Snd(i % 2 == 0 ? key + "_narracao_" + (i + 1) : "", false, i % 2 == 0);
                b.Pages.Add(page);
            }
            b.FrontCover = Sprite(key + "_capa");
            b.FullCover = Sprite(key + "_capa_inteira");
            b.Games = games;
        });

    static T Game<T>(string name, string title, int page, Action<T, Transform> build) where T : UniversalGameManager
    {
        // Ativo, como o BookManager o espera: instancia-o longe do ecrã e abre-o com OpenGame.
        var go = Obj(name + "Game", null);
        var game = go.AddComponent<T>();
        game.title = title;
        game.description = "Joga " + title + " e aprende mais sobre o mar.";
        game.onWin = "Conseguiste! " + title + " está feito.";
        game.onLose = "O tempo acabou. Tenta outra vez!";
        game.help = "Ajuda de " + title + ".";
        game.helpNarration = Snd("ajuda_" + name);
        game.page = page;
        // A game type with a public field named content gets a hidden child named Content. The
        // quit button and the builder's parts go under it; without such a field they go directly
        // under the game root.
        var field = typeof(T).GetField("content");
        var content = field == null ? go : Obj(name + "Content", go.transform, 0, 0, false);
        field?.SetValue(game, content);
        // The quit button gets no listener here.
        game.quit = Btn(name + "Quit", content.transform, null);
        build?.Invoke(game, content.transform);
        // The game root becomes an asset once all its parts are built.
        EngineHost.MakeAsset(go);
        return game;
    }

    static void BuildAtividades(Atividades g, Transform content)
    {
        g.cam = cam;
        g.words = Obj("AtividadesWords", content, 0, 300).transform;
        g.spaces = Obj("AtividadesSpaces", content, 0, -100).transform;
        // There are eight draggable words spaced 200 apart from x -700 to 700. Each has an image,
        // a collider and an ActivityMover.
        for (int i = 0; i < 8; i++)
        {
            var mover = Obj("Palavra" + (i + 1), g.words, -700 + 200 * i, 0);
            mover.AddComponent<Image>();
            mover.AddComponent<BoxCollider2D>();
            mover.AddComponent<ActivityMover>();
            Text("Palavra" + (i + 1) + "Texto", mover.transform, "");
        }
        // Twelve spaces form two rows of six, 300 apart from x -750 to 750, at y 0 and y -250; i=7
        // gives (-450, -250). Each space has an icon text and a collider slot 60 units below.
        for (int i = 0; i < 12; i++)
        {
            var space = Obj("Espaco" + (i + 1), g.spaces, -750 + 300 * (i % 6), -250 * (i / 6));
            Text("Espaco" + (i + 1) + "Icone", space.transform, "");
            var slot = Obj("Espaco" + (i + 1) + "Lugar", space.transform, 0, -60);
            slot.AddComponent<BoxCollider2D>();
            slot.AddComponent<Variables>();
        }
        // The check button sits in the bottom-right area of the content.
        Btn("AtividadesCheck", content, g.Validate, "Verificar", 800, -450);
    }

    static void BuildCompras(Compras g, Transform content)
    {
        g.clock = Text("ComprasClock", content, "");
        g.scoreboard = Text("ComprasScore", content, "");
        // Three seafood and three meat sprites are added in matching order.
        for (int i = 0; i < 3; i++)
        {
            g.seafoods.Add(Sprite(new[] { "camarao", "peixe", "polvo" }[i]));
            g.meats.Add(Sprite(new[] { "bife", "frango", "salsicha" }[i]));
        }
        for (int i = 0; i < 4; i++)
        {
            // index copies i, so each of the four slot listeners answers with its own number, 0 to
            // 3. The for-loop variable is shared by every closure and would read 4 after the loop.
            int index = i;
            var slot = Btn("ComprasSlot" + (i + 1), content, () => g.Answer(index));
            g.slots.Add(slot.gameObject.AddComponent<Image>());
        }
    }

    static void BuildDuasEspecies(DuasEspecies g, Transform content)
    {
        g.cam = cam;
        g.question = Text("DuasPergunta", content, "", 0, 400);
        // Algas and Corais start active. Escudo and Abrigo start hidden and are then placed at x
        // -450 and 450, y -200.
        g.Algas = (RectTransform)Answer("Algas", content, Species.Algas, true).transform;
        g.Corais = (RectTransform)Answer("Corais", content, Species.Corais, true).transform;
        g.Escudo = Answer("Escudo", content, Species.Escudo, false);
        g.Abrigo = Answer("Abrigo", content, Species.Abrigo, false);
        g.Escudo.transform.localPosition = new Vector3(-450, -200);
        g.Abrigo.transform.localPosition = new Vector3(450, -200);
        // The seahorse is draggable: it has an image, a collider and a SeahorseDrag.
        var seahorse = Obj("Carminho", content, 0, 100);
        seahorse.AddComponent<Image>();
        seahorse.AddComponent<BoxCollider2D>();
        seahorse.AddComponent<SeahorseDrag>();
        g.Carminho = seahorse.transform;
    }

    static GameObject Answer(string name, Transform parent, Species species, bool active)
    {
        var go = Obj(name, parent, 0, 0, active);
        go.AddComponent<BoxCollider2D>();
        // The species is stored as a visual-scripting variable next to a collider, a name label
        // and a border image.
        go.AddComponent<Variables>().declarations.Set("species", species);
        Text(name + "Nome", go.transform, name);
        Obj(name + "Borda", go.transform).AddComponent<Image>();
        return go;
    }

    static void BuildOceanDrag(OceanDrag g, Transform content)
    {
        g.cam = cam;
        // ogColor is white.
        g.ogColor = Color.white;
        g.words = Obj("OceanWords", content, 0, 350).transform;
        g.spaces = Obj("OceanSpaces", content, 0, -150).transform;
        // Five zones and five spaces share the x positions -700, -350, 0, 350 and 700. Space i
        // gets OceanDrag.Zones cast from i.
        for (int i = 0; i < 5; i++)
        {
            var mover = Obj("Zona" + (i + 1), g.words, -700 + 350 * i, 0);
            mover.AddComponent<BoxCollider2D>();
            mover.AddComponent<ZoneMover>();
            Text("Zona" + (i + 1) + "Texto", mover.transform, "");
            var space = Obj("OceanSpace" + (i + 1), g.spaces, -700 + 350 * i, 0);
            space.AddComponent<BoxCollider2D>();
            space.AddComponent<Variables>().declarations.Set("zone", (OceanDrag.Zones)i);
        }
        Btn("OceanCheck", content, g.Validate, "Verificar", 800, -450);
    }

    static void BuildJobs(JobsKeyboard g, Transform content)
    {
        // The letter bar is a 60 by 80 root prefab with an image and a size-48 letter, turned into
        // an asset.
        var bar = Obj("LetterBar", null);
        ((RectTransform)bar.transform).sizeDelta = new Vector2(60, 80);
        bar.AddComponent<Image>();
        var letter = Text("Letter", bar.transform, "");
        letter.fontSize = 48;
        ((RectTransform)letter.transform).sizeDelta = new Vector2(60, 80);
        EngineHost.MakeAsset(bar);
        g.Bar = (RectTransform)bar.transform;
        // Five jobs, each with a name, a hint and an icon sprite. NADADOR SALVADOR contains a
        // space.
        string[,] jobs = { { "PESCADOR", "Apanho peixe no mar." }, { "MERGULHADOR", "Nado debaixo de água com garrafas de ar." },
            { "MARINHEIRO", "Trabalho num navio." }, { "NADADOR SALVADOR", "Vigio a praia e salvo quem se afoga." }, { "FAROLEIRO", "Cuido da luz que guia os barcos." } };
        for (int i = 0; i < jobs.GetLength(0); i++)
            g.jobs.Add(new Job { name = jobs[i, 0], hint = jobs[i, 1], icon = Sprite("profissao_" + (i + 1)) });
        g.answer = Obj("JobsAnswer", content, 0, 100).transform;
        for (char c = 'A'; c <= 'Z'; c++)
        {
            // key is declared inside the loop, so each of the 26 letter buttons, A to Z, writes
            // its own letter.
            string key = c.ToString();
            g.keys.Add(Btn("Key" + key, content, () => g.Write(key)));
        }
        g.counter = Text("JobsCounter", content, "");
        g.check = Btn("JobsCheck", content, g.Validate, "Verificar");
        // The clear button calls Write with a single space.
        g.clear = Btn("JobsClear", content, () => g.Write(" "), "Apagar");
        g.hintImg = Obj("JobsHintImage", content).AddComponent<Image>();
        g.hintTxt = Text("JobsHint", content, "");
    }

    static void BuildLixo(LixoNoOceano g, Transform content)
    {
        g.clock = Text("LixoClock", content, "");
        g.scoreboard = Text("LixoScore", content, "");
        (string, Drifter, string)[] kinds = { ("Garrafa", Drifter.Trash, "Uma garrafa de plástico demora 450 anos a desaparecer."),
            ("Saco", Drifter.Trash, "As tartarugas confundem os sacos com alforrecas."), ("Peixe", Drifter.Interaction, ""), ("Tartaruga", Drifter.Interaction, "") };
        foreach (var (name, kind, info) in kinds)
            g.drifters.Add(EngineHost.LoadAsset<DrifterScriptableObject>(name, d => { d.Icon = Sprite(name.ToLower()); d.Drifter = kind; d.Info = info; }));
        // The drifter prefab needs an image, a collider and a DrifterController, and becomes an
        // asset.
        var drifter = Obj("Drifter", null);
        drifter.AddComponent<Image>();
        drifter.AddComponent<BoxCollider2D>();
        g.drifterPrefab = drifter.AddComponent<DrifterController>();
        EngineHost.MakeAsset(drifter);
        // O mar está num espaço do mundo em que uma unidade vale 100 pixels do ecrã.
        var sea = Obj("LixoMar", content);
        sea.transform.localScale = Vector3.one * 0.01f;
        // At scale 0.01, the spawners at local x -900 and 900 sit 9 units left and right of the
        // sea's origin.
        g.spawners.Add(Obj("LixoSpawnerEsquerda", sea.transform, -900, 0).transform);
        g.spawners.Add(Obj("LixoSpawnerDireita", sea.transform, 900, 0).transform);
        // The info panel and the blur both start hidden. The info panel's button calls Answer.
        g.info = Obj("LixoInfo", content, 0, 0, false);
        Text("LixoInfoTexto", g.info.transform, "");
        Btn("LixoInfoButton", g.info.transform, g.Answer, "Apanhar");
        g.blur = Obj("LixoBlur", content, 0, 0, false);
        Obj("LixoBlurDrifter", g.blur.transform);
        Obj("LixoBlurInfo", g.blur.transform);
    }

    // ---- small builders ----

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        // Every object gets a RectTransform. Passing false to SetParent keeps local values, and
        // the position is set after parenting, so x and y are local to the parent.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        // Objects are created active and only then set to the requested state.
        go.SetActive(active);
        return go;
    }

    static Transform Canvas(string name, bool active)
    {
        // A canvas is a root at the view centre, (960, 540).
        var go = Obj(name, null, 960, 540, active);
        go.AddComponent<Canvas>();
        return go.transform;
    }

    static TMP_Text Text(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        // The text sits on its own child object, positioned by x and y.
        var t = Obj(name, parent, x, y).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>A button with its inspector onClick; a non-null hover text gives it the Hover variable.</summary>
    static Button Btn(string name, Transform parent, UnityAction onClick, string hover = null, float x = 0, float y = 0)
    {
        // Without hover text, the button gets no Variables component, so it shows no hover label.
        var b = Obj(name, parent, x, y).AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        if (hover != null) b.gameObject.AddComponent<Variables>().declarations.Set("Hover", hover);
        return b;
    }

    static TMP_InputField Field(string name, Transform parent, UnityAction onSelect)
    {
        var f = Obj(name, parent).AddComponent<TMP_InputField>();
        // The selected text passed by onSelect is discarded.
        if (onSelect != null) f.onSelect.AddListener(_ => onSelect());
        return f;
    }

    static TMP_Dropdown Dropdown(string name, Transform parent)
    {
        var d = Obj(name, parent).AddComponent<TMP_Dropdown>();
        // The caption is a text child named after the dropdown.
        d.captionText = Text(name + "Caption", d.transform, "");
        return d;
    }

    static GameObject Popup(Transform parent, string name, string message)
    {
        // A popup starts hidden, and its close button, which has no hover text, hides it again.
        var go = Obj(name, parent, 0, 0, false);
        Text(name + "Text", go.transform, message);
        Btn(name + "Close", go.transform, () => go.SetActive(false));
        return go;
    }

    static GameObject Panel(Transform parent, string name, string heading, string body)
    {
        var go = Obj(name, parent, 0, 0, false);
        Text(heading, go.transform, "");
        Text(body, go.transform, "");
        return go;
    }

    static void Trigger(GameObject go, EventTriggerType type, Action action)
    {
        // An existing EventTrigger is reused, so several entries can share one component.
        var trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(_ => action());
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// The Sprite carries only a name.
    /// </summary>
    static Sprite Sprite(string name) => new Sprite { name = name };

    /// <summary>A sound as set in the inspector; without a clip it is a silent slot.</summary>
    static Sound Snd(string name, bool loop = false, bool withClip = true) =>
        new Sound { name = name, clip = withClip ? new AudioClip { name = name } : null, loop = loop };

    /// <summary>Sets private [SerializeField] fields, as the inspector does.</summary>
    static void Wire(object target, params (string field, object value)[] fields)
    {
        // Fields are looked up on the runtime type among public and non-public instance fields. A
        // name that matches no field makes GetField return null, and SetValue then throws during
        // Load.
        foreach (var (field, value) in fields)
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
