// G8-G13, G20: the shelf, choosing and reading a book, zoom and narration, the back cover, the mini-game frame.
public class Books : Fx
{
    [Fact]
    public void G8_shelf_shows_each_book_with_its_progress_and_opens()
    {
        Account();
        Progress(Books[0], 4, true, false, false);
        Progress(Books[1], 2, true, true, false);
        Progress(Books[2], 4, true, true, true);
        Open();
        Login();
        var content = Go("ShelfContent").transform;
        Assert.Equal((2, 4, 0), (content.childCount, content.GetChild(0).childCount, content.GetChild(1).childCount));
        Assert.False(Lib.scrollView.enabled);
        var fills = Lib.covers.Select(c => Math.Round(c.transform.GetChild(0).GetComponent<Image>().fillAmount, 2));
        Assert.Equal(new[] { .35, .5, 0, 1 }, fills); // 65%, 50%, 100%, locked
        string Hover(Component c) => (string)Unity.VisualScripting.Variables.Object(c).Get("Hover");
        Assert.True(Lib.covers[3].transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("Indisponível - O Recife de Coral", Hover(Lib.covers[3]));
        Assert.Equal("Abrir - Um Dia na Praia", Hover(Lib.covers[0]));
        Do("click Shelf");
        Assert.Equal("Fechar Estante", Hover(Lib));
        Until(() => Go("ShelfScroll").transform.localPosition == Vector3.zero, 2);
        Do("click Shelf");
        Assert.Equal("Abrir Estante", Hover(Lib));
        Until(() => Go("ShelfScroll").transform.localPosition == new Vector3(0, -1080), 2);
    }

    [Theory, InlineData(12, 2, 6, false), InlineData(13, 3, 1, true)]
    public void Shelves_hold_six_books_and_scroll_past_two(int books, int shelves, int onLast, bool scroll)
    {
        Account();
        Open();
        while (Lib.Books.Count < books) Lib.Books.Add(Lib.Books[0]);
        Login();
        var content = Go("ShelfContent").transform;
        Assert.Equal((shelves, 6, onLast), (content.childCount, content.GetChild(0).childCount, content.GetChild(shelves - 1).childCount));
        Assert.Equal(scroll, Lib.scrollView.enabled);
    }

    [Fact]
    public void Logging_in_again_keeps_one_cover_per_book()
    {
        Account();
        Open();
        Login();
        Do("click LogoutButton");
        Login();
        Assert.Equal((2, 4), (Go("ShelfContent").transform.childCount, Lib.covers.Count));
    }

    [Fact]
    public void G9_cover_click_shows_the_book_and_slides_the_tablet()
    {
        Account();
        Progress(Books[0], 4, true, true, false);
        Open();
        Login();
        Do("click CoverPrefab(Clone)#1");
        Assert.Equal("um_dia_na_praia_capa_inteira", C<Image>("FullCover").sprite.name);
        Assert.Equal(("Atividades na Praia", "Pág. 2"), (Txt("CoverGame1Name"), Txt("CoverGame1Page")));
        Assert.Equal(("feito", "por_fazer"), (C<Image>("CoverGame2Status").sprite.name, C<Image>("CoverGame3Status").sprite.name));
        Assert.Equal(("80%", "medalha_prata"), (Txt("CoverProgressText"), C<Image>("CoverMedal").sprite.name));
        Assert.True(On("MenuBlackout") && !Lib.shelfButton.enabled);
        Until(() => C<Button>("PowerButton").interactable, 3);
        Near(new Vector3(135, 0), Go("PDA").transform.localPosition);
        Near(Vector3.one, Go("PDAScreen").transform.localScale);
        Do("click ReadBookButton");
        Assert.False(On("FullCover"));
        Assert.Equal("um_dia_na_praia_capa", C<Image>("Page").sprite.name);
        Do("click PowerButton");
        Until(() => C<Button>("PowerButton").interactable, 3);
        Near(new Vector3(-1850, 0), Go("PDA").transform.localPosition);
        Assert.False(On("MenuBlackout"));
        Assert.True(Lib.shelfButton.enabled);
    }

    [Fact]
    public void Another_book_after_closing_the_tablet_has_only_its_pages()
    {
        Account();
        Open();
        Login();
        Read(1);
        Do("click PowerButton");
        Read(2);
        Assert.Equal(4, (int)F(Bm, "numPages"));
    }

    [Fact]
    public void G10_pages_count_as_read_after_the_cooldown()
    {
        Account();
        Open();
        Login();
        Bm.cooldown = 0.1f;
        Read(1);
        Assert.False(C<Button>("PrevButton").interactable);
        Do("click NextButton");
        Assert.Equal(("1", "2"), (Txt("LeftPageNum"), Txt("RightPageNum")));
        Assert.StartsWith("desativado", Do("click NextButton"));
        Until(() => C<Button>("NextButton").interactable, 1);
        Assert.Equal(1L, Db(U + Uid + "/Um Dia na Praia/Páginas"));
        Do("click NextButton");
        Assert.True(On("ProceedWarning")); // the game on page 2 is not done
        Do("click NextButton");
        Assert.Equal((false, "3"), (On("ProceedWarning"), Txt("LeftPageNum")));
        while ((int)F(Bm, "index") < 4)
        {
            Until(() => C<Button>("NextButton").interactable, 1);
            Do("click NextButton");
        }
        Assert.True(On("BookBackCover") && !On("Page"));
        Assert.Equal(("50%", "medalha_bronze"), (Txt("BookProgressText"), C<Image>("BookMedal").sprite.name));
        Assert.Equal((4L, false), (Db(U + Uid + "/Um Dia na Praia/Páginas"), Db(U + Uid + "/Um Dia na Praia/0")));
        Do("click PrevButton");
        Assert.Equal((false, "um_dia_na_praia_p4"), (On("BookBackCover"), C<Image>("Page").sprite.name));
        Do("click PrevButton", "click PrevButton", "click PrevButton", "click PrevButton");
        Assert.Equal("um_dia_na_praia_capa", C<Image>("Page").sprite.name);
        Assert.False(C<Button>("PrevButton").interactable);
    }

    [Fact]
    public void Turning_back_during_the_cooldown_does_not_count_a_page()
    {
        Account();
        Progress(Books[0], 1, false, false, false);
        Open();
        Login();
        Bm.cooldown = 0.3f;
        Read(1, 0);
        Do("click NextButton", "click NextButton", "click PrevButton", "wait 0.5");
        Assert.Equal(1L, Db(U + Uid + "/Um Dia na Praia/Páginas"));
    }

    [Fact]
    public void G11_zoom_drag_narration_and_closing_the_book()
    {
        Account(read: Books[0]);
        Open();
        Login();
        Read(1, 0);
        var page = Go("Page").transform;
        Do("drag Page 50 0");
        Near(Vector3.zero, page.localPosition);
        Do("click ZoomButton", "drag Page 50 -30");
        Near(Vector3.one * 2, page.localScale);
        Near(new Vector3(50, -30), page.localPosition);
        Do("drag Page 5000 0");
        Near(new Vector3(400, -30), page.localPosition);
        Do("click ZoomButton");
        Near(Vector3.one, page.localScale);
        Near(Vector3.zero, page.localPosition);
        Do("click NarrateButton");
        Assert.Equal((true, "um_dia_na_praia_narracao_1"), (Src.isPlaying, Src.clip.name));
        Do("click NextButton", "click NextButton");
        Assert.False(Src.isPlaying || C<Button>("NarrateButton").interactable);
        Set(U + Uid + "/Um Dia na Praia", null);
        Do("click CloseBookButton");
        Assert.Equal(4L, Db(U + Uid + "/Um Dia na Praia/Páginas"));
        Assert.Empty((List<Page>)F(Bm, "Pages"));
        Assert.Null(Fo<Atividades>());
        Assert.True(On("FullCover") && !On("BookBackCover"));
    }

    [Fact]
    public void G12_info_box_scales_open_and_closed()
    {
        Account();
        Open();
        Login();
        Do("click CoverPrefab(Clone)#1", "click CoverInfoButton");
        var box = Go("CoverInfoBox").transform;
        Until(() => box.localScale == Vector3.one, 1);
        Do("click CoverInfoButton");
        Until(() => box.localScale == Vector3.zero, 1);
    }

    [Fact]
    public void Progress_percent_and_medal_follow_pages_and_games()
    {
        Open();
        var bc = Lib.backCover;
        var games = Lib.Books[0].Games;
        foreach (var (read, done, pct, medal) in new[] { (4, 0, 50, "bronze"), (4, 1, 65, "bronze"), (4, 2, 80, "prata"), (4, 3, 100, "ouro"),
            (3, 1, 25, "vazia"), (3, 2, 50, "bronze"), (3, 3, 75, "prata") })
        {
            for (int i = 0; i < 3; i++) games[i].isDone = i < done;
            bc.CalculateProgress(games, read, 4);
            Assert.Equal((pct + "%", "medalha_" + medal), (Txt("CoverProgressText"), bc.medalSlot.sprite.name));
        }
    }

    [Fact]
    public void G13_game_frame_intro_win_close_and_quit()
    {
        Account(read: Books[0]);
        Open();
        Login();
        Read(1, 1);
        Do("click GameButton");
        var g = Fo<Compras>();
        Assert.True(On("GameIntro") && On("GameBlackout"));
        Assert.Equal((g.title, g.description), (Txt("IntroTitle"), Txt("IntroBody")));
        Assert.Equal(g.help, Opt.helpTxt.text);
        Assert.Same(g.helpNarration, Opt.currNarr);
        Assert.Equal("Sair do jogo", Unity.VisualScripting.Variables.Object(g.quit).Get("Hover"));
        Do("click IntroPlayButton");
        Assert.False(On("GameIntro") || On("GameBlackout"));
        g.maxScore = 1;
        Do("click ComprasSlot" + (g.slots.FindIndex(s => (SeaMeat)Unity.VisualScripting.Variables.Object(s).Get("seameat") == SeaMeat.seafood) + 1));
        Assert.True(g.isDone && On("GameWin") && On("GameBlackout"));
        Assert.Equal(g.onWin, Txt("WinBody"));
        Do("click WinCloseButton");
        Assert.False(On("GameWin") || On("ComprasGame(Clone)"));
        Assert.Equal(Opt.menuHelp, Opt.helpTxt.text);
        Assert.Equal(true, Db(U + Uid + "/Um Dia na Praia/1"));
        Do("click GameButton", "click ComprasQuit");
        Assert.False(On("GameIntro") || On("ComprasGame(Clone)"));
    }

    [Fact]
    public void G20_puzzle_opens_plays_and_closes_through_the_frame()
    {
        Account(read: Books[2]);
        Open();
        Login();
        Read(3, 0);
        Do("click GameButton");
        Assert.Equal("Puzzle da Poluição", Txt("IntroTitle"));
        Do("click IntroPlayButton");
        Assert.True(On("PuzzleDaPoluicaoGame(Clone)") && !On("GameIntro"));
        Set(U + Uid + "/A Poluição do Oceano", null);
        Do("click PuzzleDaPoluicaoQuit");
        Assert.False(On("PuzzleDaPoluicaoGame(Clone)") || On("GameBlackout"));
        Assert.Equal(Opt.menuHelp, Opt.helpTxt.text);
        Assert.Equal((4L, false), (Db(U + Uid + "/A Poluição do Oceano/Páginas"), Db(U + Uid + "/A Poluição do Oceano/0")));
    }
}
