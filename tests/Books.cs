// G8-G13, G20: shelf, choosing and reading books, back cover, game frame.
public class Books : Fx
{
    /// <summary>
    /// Reads the object's visual-scripting variable "Hover"; Get throws if the variable was never
    /// set.
    /// </summary>
    static string Hover(Component c) => (string)c.Object().Get("Hover");
    static Transform Shelves => Go("ShelfContent").transform;

    [Fact]
    public void G8_shelf_covers_progress_and_opening()
    {
        LoggedIn(100, () =>
        {
            Progress(Books[0], 4, true, false, false);
            Progress(Books[1], 2, true, true, false);
            Progress(Books[2], 4, true, true, true);
        });
        // With four books, the first shelf holds all four covers, the second shelf is empty, and
        // scrolling stays off.
        Equal((2, 4, 0, false), (Shelves.childCount, Shelves.GetChild(0).childCount, Shelves.GetChild(1).childCount, Lib.scrollView.enabled));
        var fills = Lib.covers.Select(c => Math.Round(c.transform.GetChild(0).GetComponent<Image>().fillAmount, 2));
        // The fill is the share still to do: 65% done gives 0.35, 100% gives 0, and the locked
        // fourth cover stays full at 1.
        Equal(new[] { .35, .5, 0, 1 }, fills); // 65%, 50%, 100%, locked
        // The locked cover shows its second child.
        True(Lib.covers[3].transform.GetChild(1).gameObject.activeSelf);
        Equal(("Indisponível - O Recife de Coral", "Abrir - Um Dia na Praia"), (Hover(Lib.covers[3]), Hover(Lib.covers[0])));
        Do("click Shelf");
        Equal("Fechar Estante", Hover(Lib));
        // Opening the shelf slides ShelfScroll to the origin, and closing it moves the scroll back
        // to y -1080.
        Until(() => Go("ShelfScroll").transform.localPosition == Vector3.zero, 2);
        Do("click Shelf");
        Equal("Abrir Estante", Hover(Lib));
        Until(() => Go("ShelfScroll").transform.localPosition == new Vector3(0, -1080), 2);
    }

    [Theory, InlineData(12, 2, 6, false), InlineData(13, 3, 1, true)]
    public void Shelves_of_six_scroll_past_two(int books, int shelves, int onLast, bool scroll)
    {
        Account();
        Open();
        while (Lib.Books.Count < books) Lib.Books.Add(Lib.Books[0]);
        Login();
        // 12 books fill two shelves of six without scrolling; 13 need a third shelf with one
        // cover, and scrolling turns on.
        Equal((shelves, 6, onLast, scroll), (Shelves.childCount, Shelves.GetChild(0).childCount, Shelves.GetChild(shelves - 1).childCount, Lib.scrollView.enabled));
    }

    [Fact]
    public void G9_cover_click_shows_book_and_tablet()
    {
        LoggedIn(100, () => Progress(Books[0], 4, true, true, false));
        var entries = Lib.covers[0].GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers;
        // The trigger count is kept so that the end of the test can show that opening the book
        // added none.
        int count = entries.Count;
        Do("click CoverPrefab(Clone)#1");
        Equal(("um_dia_na_praia_capa_inteira", "Atividades na Praia", "Pág. 2"), (Sprite("FullCover"), Txt("CoverGame1Name"), Txt("CoverGame1Page")));
        // 4 pages and two of three games give 80% and silver, the same as the (4, 2, 80) row in
        // Progress_percent_and_medal.
        Equal(("feito", "por_fazer", "80%", "medalha_prata"), (Sprite("CoverGame2Status"), Sprite("CoverGame3Status"), Txt("CoverProgressText"), Sprite("CoverMedal")));
        // While the cover is shown, the blackout is on and the shelf button is disabled.
        True(On("MenuBlackout") && !Lib.shelfButton.enabled);
        Until(() => Can("PowerButton"), 3);
        // PowerButton turns interactable once the tablet has arrived at x 135.
        Near(new Vector3(135, 0), Go("PDA").transform.localPosition);
        Do("click ReadBookButton");
        Equal((false, "um_dia_na_praia_capa"), (On("FullCover"), Sprite("Page")));
        Do("click PowerButton");
        Until(() => Can("PowerButton"), 3);
        // Powering off sends the tablet back to x -1850 and restores the shelf.
        Near(new Vector3(-1850, 0), Go("PDA").transform.localPosition);
        True(!On("MenuBlackout") && Lib.shelfButton.enabled);
        Read(2);
        Do("click NextButton");
        True(Sprite("Page") == "o_fundo_do_mar_p1" && Fo<Atividades>() == null); // the powered-off book is gone
        Do("click PowerButton"); // during the page's reading wait
        Until(() => Can("PowerButton"), 3);
        Read(1);
        Do("wait 3", "click NextButton");
        // After the 3-second wait, reopening the first book turns pages without any logged
        // exception.
        True(!Logged("Exception") && Sprite("Page") == "um_dia_na_praia_p1" && Can("NextButton"));
        Equal(count, entries.Count); // each click opens the book once
    }

    [Fact]
    public void G10_pages_read_after_cooldown()
    {
        LoggedIn();
        // The cooldown is cut to 0.1 s, so the 0.2 s waits below outlast it.
        Bm.cooldown = 0.1f;
        Read(1);
        Do("click NextButton", "click CloseBookButton", "wait 0.2"); // closed during the reading wait
        False(Logged("Exception"));
        Do("click ReadBookButton");
        // On the cover there is nothing before, so PrevButton is disabled.
        False(Can("PrevButton"));
        Do("click NextButton", "click PrevButton", "wait 0.2"); // back to the cover during the reading wait
        False(Logged("Exception"));
        Do("click NextButton", "click PrevButton", "click NextButton"); // back to the page during its wait
        Equal(("1", "2"), (Txt("LeftPageNum"), Txt("RightPageNum")));
        // A click on NextButton during the reading wait returns a result beginning with
        // "desativado".
        StartsWith("desativado", Do("click NextButton"));
        Until(() => Can("NextButton"), 1);
        // Once the wait ends, one read page is saved, as a long.
        Equal(1L, Db(U + Uid + "/Um Dia na Praia/Páginas"));
        Do("click NextButton");
        True(On("ProceedWarning")); // the game on page 2 is not done
        Do("click NextButton");
        // A second click goes past the warning to spread 3.
        Equal((false, "3"), (On("ProceedWarning"), Txt("LeftPageNum")));
        // Turns pages at most 12 times, each after NextButton re-enables, until BookManager's
        // private index reaches 4.
        for (int k = 0; k < 12 && (int)F(Bm, "index") < 4; k++)
        {
            Until(() => Can("NextButton"), 1);
            Do("click NextButton");
        }
        True(On("BookBackCover") && !On("Page"));
        Equal(("50%", "medalha_bronze"), (Txt("BookProgressText"), Sprite("BookMedal")));
        // 4 pages with no game done gives 50% and bronze, and the first game is stored as false.
        Equal((4L, false), (Db(U + Uid + "/Um Dia na Praia/Páginas"), Db(U + Uid + "/Um Dia na Praia/0")));
        Do("click PrevButton");
        Equal((false, "um_dia_na_praia_p4"), (On("BookBackCover"), Sprite("Page")));
        Do("click PrevButton", "click PrevButton", "click PrevButton", "click PrevButton");
        // Four more Prev clicks reach the cover, where Prev is disabled again.
        Equal(("um_dia_na_praia_capa", false), (Sprite("Page"), Can("PrevButton")));
    }

    [Fact]
    public void G11_zoom_narration_close_book()
    {
        LoggedIn(read: Books[0]);
        Read(1, 0);
        var page = Go("Page").transform;
        Do("drag Page 50 0");
        // Without zoom, dragging leaves the page in place.
        Near(Vector3.zero, page.localPosition);
        Do("click ZoomButton", "drag Page 50 -30");
        // Zoom doubles the scale, and a drag then moves the page by the drag amount.
        Near(Vector3.one * 2, page.localScale);
        Near(new Vector3(50, -30), page.localPosition);
        Do("drag Page 5000 0");
        // A large drag stops at x 400, while y keeps -30.
        Near(new Vector3(400, -30), page.localPosition);
        Do("click ZoomButton");
        Near(Vector3.one, page.localScale);
        // Turning zoom off resets both scale and position.
        Near(Vector3.zero, page.localPosition);
        Do("click NarrateButton");
        Equal((true, "um_dia_na_praia_narracao_1"), (Src.isPlaying, Src.clip.name));
        Do("click NextButton", "click NextButton");
        // Two page turns stop the narration and disable its button on the new spread.
        False(Src.isPlaying || Can("NarrateButton"));
        Set(U + Uid + "/Um Dia na Praia", null);
        Do("click CloseBookButton");
        // Closing the book writes the page count again after the record was deleted.
        Equal(4L, Db(U + Uid + "/Um Dia na Praia/Páginas"));
        // Closing the book clears BookManager's private page list.
        Empty((List<Page>)F(Bm, "Pages"));
        True(Fo<Atividades>() == null && On("FullCover") && !On("BookBackCover"));
    }

    [Fact]
    public void G12_info_box_opens_and_closes()
    {
        LoggedIn();
        Do("click CoverPrefab(Clone)#1", "click CoverInfoButton");
        var box = Go("CoverInfoBox").transform;
        Until(() => box.localScale == Vector3.one, 1);
        Do("click CoverInfoButton");
        Until(() => box.localScale == Vector3.zero, 1);
    }

    [Fact]
    public void Progress_percent_and_medal()
    {
        Open();
        var games = Lib.Books[0].Games;
        // Rows are (pages read of 4, games done, percent, medal): with all 4 pages read, 0 to 3
        // games give 50, 65, 80 and 100; with 3 pages, 1 to 3 games give 25, 50 and 75.
        foreach (var (read, done, pct, medal) in new[] { (4, 0, 50, "bronze"), (4, 1, 65, "bronze"), (4, 2, 80, "prata"), (4, 3, 100, "ouro"),
            (3, 1, 25, "vazia"), (3, 2, 50, "bronze"), (3, 3, 75, "prata") })
        {
            // The same games list is reused for every row, so all three flags are reset each time:
            // the first `done` games are true.
            for (int i = 0; i < 3; i++) games[i].isDone = i < done;
            Lib.backCover.CalculateProgress(games, read, 4);
            Equal((pct + "%", "medalha_" + medal), (Txt("CoverProgressText"), Sprite("CoverMedal")));
        }
    }

    [Fact]
    public void G13_game_frame_intro_win_quit()
    {
        LoggedIn(read: Books[0]);
        Read(1, 1);
        Do("click GameButton");
        var g = Fo<Compras>();
        True(On("GameIntro") && On("GameBlackout"));
        Equal((g.title, g.description, g.help, g.helpNarration), (Txt("IntroTitle"), Txt("IntroBody"), Opt.helpTxt.text, Opt.currNarr));
        Equal("Sair do jogo", Hover(g.quit));
        Do("click IntroPlayButton");
        False(On("GameIntro") || On("GameBlackout"));
        // A maximum score of 1 makes a single right pick enough to win.
        g.maxScore = 1;
        // Clicks the slot whose "seameat" variable is seafood; slot names count from 1, hence the
        // + 1.
        Do("click ComprasSlot" + (g.slots.FindIndex(s => (SeaMeat)s.Object().Get("seameat") == SeaMeat.seafood) + 1));
        True(g.isDone && On("GameWin") && On("GameBlackout"));
        Equal(g.onWin, Txt("WinBody"));
        Do("click WinCloseButton");
        False(On("GameWin") || On("ComprasGame(Clone)"));
        // Winning saves the second game (index 1) as true and restores the menu help.
        Equal((Opt.menuHelp, true), (Opt.helpTxt.text, Db(U + Uid + "/Um Dia na Praia/1")));
        Do("click GameButton", "click IntroPlayButton", "click ComprasQuit");
        // Quitting from play closes the game content and the blackout without a win.
        False(On("ComprasContent") || On("GameBlackout"));
    }

    [Fact]
    public void G20_puzzle_through_the_frame()
    {
        LoggedIn(read: Books[2]);
        Read(3, 0);
        Do("click GameButton");
        Equal("Puzzle da Poluição", Txt("IntroTitle"));
        Do("click IntroPlayButton");
        True(On("PuzzleDaPoluicaoGame(Clone)") && !On("GameIntro"));
        Set(U + Uid + "/A Poluição do Oceano", null);
        Do("click PuzzleDaPoluicaoQuit");
        False(On("PuzzleDaPoluicaoGame(Clone)") || On("GameBlackout"));
        // Quitting the puzzle writes 4 pages and the first game as false, even though the record
        // was deleted first.
        Equal((Opt.menuHelp, 4L, false), (Opt.helpTxt.text, Db(U + Uid + "/A Poluição do Oceano/Páginas"), Db(U + Uid + "/A Poluição do Oceano/0")));
    }
}
