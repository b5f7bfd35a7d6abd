// G14-G19: the mini-games, played through the book's game button with the values the games drew.
using Unity.VisualScripting;

public class Games : Fx
{
    [Fact]
    public void G14_atividades_checks_words_and_returns_wrong_ones()
    {
        var g = Play<Atividades>(1, 0);
        var words = g.GetComponentsInChildren<ActivityMover>();
        var slots = Enumerable.Range(1, 12).Select(i => Go($"Espaco{i}Lugar")).ToList();
        Assert.Equal((8, 12), (words.Select(w => w.activity).Distinct().Count(), slots.Select(s => s.Object().Get("activity")).Distinct().Count()));
        Assert.All(slots, s => Assert.StartsWith("<sprite=", s.transform.parent.GetComponentInChildren<TMP_Text>().text));
        string Slot(ActivityMover w) => slots.Single(s => (Activities)s.Object().Get("activity") == w.activity).name;
        Do("click AtividadesCheck");
        Assert.True(Logged("Incompleto"));
        Do($"drag {words[0].name} {Slot(words[1])}", $"drag {words[1].name} {Slot(words[0])}");
        Do(words.Skip(2).Select(w => $"drag {w.name} {Slot(w)}").Append("click AtividadesCheck").ToArray());
        Assert.False(On("GameWin"));
        Assert.NotEqual(1f, words[0].GetComponent<Image>().color.g);
        Until(() => words[0].transform.parent == g.words && words[1].transform.parent == g.words, 2);
        Do($"drag {words[0].name} {Slot(words[0])}", $"drag {words[1].name} {Slot(words[1])}", "click AtividadesCheck");
        Assert.True(On("GameWin") && g.isDone);
    }

    [Fact]
    public void G15_compras_scores_clamps_wins_and_times_out()
    {
        var g = Play<Compras>(1, 1);
        Assert.Equal(("4:00", "0"), (Txt("ComprasClock"), Txt("ComprasScore")));
        string Slot(SeaMeat k) => "click ComprasSlot" + (g.slots.FindIndex(s => (SeaMeat)s.Object().Get("seameat") == k) + 1);
        Assert.Equal(2, g.slots.Count(s => (SeaMeat)s.Object().Get("seameat") == SeaMeat.seafood));
        Assert.All(g.slots, s => Assert.Contains(s.sprite, (SeaMeat)s.Object().Get("seameat") == SeaMeat.seafood ? g.seafoods : g.meats));
        g.maxScore = 3;
        Do(Slot(SeaMeat.meat));
        Assert.Equal(0, g.score);
        Do(Slot(SeaMeat.seafood), Slot(SeaMeat.seafood));
        Assert.Equal("2", Txt("ComprasScore"));
        Do(Slot(SeaMeat.meat));
        Assert.Equal(0, g.score);
        Do(Slot(SeaMeat.seafood), Slot(SeaMeat.seafood));
        Assert.False(On("GameWin"));
        Do(Slot(SeaMeat.seafood));
        Assert.True(On("GameWin") && g.isDone);
        Do("click WinCloseButton", "click GameButton", "click OptionsButton");
        g.timer = 1;
        Do("click IntroPlayButton", "wait 1.6");
        Assert.Equal(("0:00", false), (Txt("ComprasClock"), On("GameLose"))); // paused while the options are open
        Do("click OptionsButton");
        Until(() => On("GameLose"), 2);
        Assert.Equal(g.onLose, Txt("LoseBody"));
    }

    [Fact]
    public void G16_duas_especies_algae_then_shelter()
    {
        var g = Play<DuasEspecies>(1, 2);
        var first = g.question.text;
        Do("drag Carminho Corais");
        Assert.NotEqual(1f, C<Image>("CoraisBorda").color.g);
        Assert.Equal(first, g.question.text);
        Do("drag Carminho Algas");
        Assert.NotEqual(first, g.question.text);
        Assert.True(On("Escudo") && On("Abrigo"));
        Do("drag Carminho Escudo");
        Assert.NotEqual(1f, C<Image>("EscudoBorda").color.g);
        Assert.False(On("GameWin"));
        Do("drag Carminho Abrigo");
        Assert.True(On("GameWin") && g.isDone);
    }

    [Fact]
    public void G17_jobs_keyboard_fills_blanks_and_checks_four_jobs()
    {
        var g = Play<JobsKeyboard>(2, 1);
        for (int round = 1; round <= 4; round++)
        {
            var job = ((List<Job>)F(g, "jobsAtPlay"))[0];
            var bars = (List<RectTransform>)F(g, "bars");
            int letters = job.name.Replace(" ", "").Length;
            Assert.Equal(letters - (letters + 2) / 3, bars.Count);
            Assert.All(bars, b => Assert.Equal("", b.GetComponentInChildren<TMP_Text>().text));
            var keys = bars.Select(b => "click Key" + job.name[Enumerable.Range(0, g.answer.childCount).First(i => g.answer.GetChild(i) == b)]).ToArray();
            if (round == 1)
            {
                Assert.StartsWith("desativado", Do("click JobsCheck"));
                Do("click KeyQ", "click JobsClear");
                Assert.Equal("", bars[0].GetComponentInChildren<TMP_Text>().text);
                Do(keys.Select(_ => "click KeyX").Append("click JobsCheck").ToArray());
                Assert.Equal("0/4", g.counter.text);
                Assert.NotEqual(1f, bars[0].GetComponentInChildren<TMP_Text>().color.g);
                Do(keys.Select(_ => "click JobsClear").ToArray());
            }
            Do(keys.Append("click JobsCheck").ToArray());
            Assert.Equal(round + "/4", g.counter.text);
        }
        Assert.True(On("GameWin") && g.isDone);
    }

    [Fact]
    public void G18_lixo_no_oceano_info_scores_and_time_out()
    {
        var g = Play<LixoNoOceano>(2, 2);
        DrifterController Next(Drifter kind)
        {
            DrifterController d = null;
            Until(() => (d = UnityEngine.Object.FindObjectsOfType<DrifterController>().FirstOrDefault(x => x.data.Drifter == kind)) != null, 10);
            return d;
        }
        var trash = Next(Drifter.Trash);
        var at = trash.transform.position;
        Do("wait 0.1");
        Assert.False(at == trash.transform.position);
        Do("click " + Name(trash.gameObject));
        Assert.True(On("LixoInfo") && g.zaWarudo);
        Assert.Equal(trash.data.Info, Txt("LixoInfoTexto"));
        at = trash.transform.position;
        Do("wait 0.3");
        Near(at, trash.transform.position);
        Do("click LixoInfoButton");
        Assert.Equal((1, false), (g.score, On("LixoInfo")));
        Do("click " + Name(Next(Drifter.Interaction).gameObject));
        Assert.Equal(0, g.score);
        var edge = Next(Drifter.Trash).transform;
        edge.localPosition = new Vector3(999 * Math.Sign(edge.right.x), 0);
        Until(() => !edge, 1);
        g.maxScore = 1;
        while (!On("GameWin"))
        {
            Do("click " + Name(Next(Drifter.Trash).gameObject));
            if (On("LixoInfo")) Do("click LixoInfoButton");
        }
        Assert.True(g.isDone);
        Do("click WinCloseButton", "click GameButton");
        g.timer = 0;
        Do("click IntroPlayButton");
        Until(() => On("GameLose"), 3);
        Assert.Equal(g.onLose, Txt("LoseBody"));
    }

    [Fact]
    public void G19_ocean_drag_checks_zones_and_returns_wrong_ones()
    {
        var g = Play<OceanDrag>(2, 0);
        var zones = g.GetComponentsInChildren<ZoneMover>();
        Assert.Equal(5, zones.Select(z => z.zone).Distinct().Count());
        string Space(ZoneMover z) => "OceanSpace" + ((int)z.zone + 1);
        Do("click OceanCheck");
        Assert.True(Logged("Incompleto"));
        Do($"drag {zones[0].name} {Space(zones[1])}", $"drag {zones[1].name} {Space(zones[0])}");
        Do(zones.Skip(2).Select(z => $"drag {z.name} {Space(z)}").Append("click OceanCheck").ToArray());
        Assert.False(On("GameWin"));
        Assert.NotEqual(1f, zones[0].GetComponentInChildren<TMP_Text>().color.g);
        Until(() => zones[0].transform.parent == g.words && zones[1].transform.parent == g.words, 2);
        Do($"drag {zones[0].name} {Space(zones[0])}", $"drag {zones[1].name} {Space(zones[1])}", "click OceanCheck");
        Assert.True(On("GameWin") && g.isDone);
    }
}
