// G14-G19: the mini-games, played with the values they drew.
public class Games : Fx
{
    /// <summary>
    /// Reads the variable called name from the component's object through Object().Get and casts it
    /// to T. If the stored value has another type, the cast throws InvalidCastException.
    /// </summary>
    static T Var<T>(Component c, string name) => (T)c.Object().Get(name);

    [Fact]
    public void G14_atividades()
    {
        var g = Play<Atividades>(1, 0);
        var w = g.GetComponentsInChildren<ActivityMover>();
        // The slots are named Espaco1Lugar through Espaco12Lugar, so Range(1, 12) yields the
        // numbers 1 to 12 in order.
        var slots = Enumerable.Range(1, 12).Select(i => Go($"Espaco{i}Lugar").transform).ToList();
        // Takes each slot's parent label and keeps only the texts that begin with a TextMeshPro
        // sprite tag, so plain labels are not counted as icons.
        var icons = slots.Select(s => s.parent.GetComponentInChildren<TMP_Text>().text).Where(t => t.StartsWith("<sprite="));
        // The movers carry eight distinct activities, while the slots show twelve distinct icons.
        // Both counts are compared as one tuple.
        Equal((8, 12), (w.Select(m => m.activity).Distinct().Count(), icons.Distinct().Count()));
        // Builds a drag command that sends mover m to the slot whose activity variable equals the
        // activity of slot. Single throws if no slot, or more than one slot, holds that activity.
        string To(ActivityMover m, ActivityMover slot) => $"drag {m.name} {slots.Single(s => Var<Activities>(s, "activity") == slot.activity).name}";
        Do("click AtividadesCheck");
        True(Logged("Incompleto"));
        // Each Prepend puts its item first, so the commands run in this order: w[0] to w[1]'s
        // slot, w[1] to w[0]'s slot, every other mover to its own slot, then the check. Only the
        // first two movers are misplaced.
        Do(w.Skip(2).Select(m => To(m, m)).Prepend(To(w[1], w[0])).Prepend(To(w[0], w[1])).Append("click AtividadesCheck").ToArray());
        False(On("GameWin"));
        // The misplaced mover's image is tinted, so its green channel is no longer 1.
        NotEqual(1f, w[0].GetComponent<Image>().color.g);
        // Wrong pieces return under g.words on their own, so the test polls with a limit of 2
        // instead of asserting at once.
        Until(() => w[0].transform.parent == g.words && w[1].transform.parent == g.words, 2);
        Do(To(w[0], w[0]), To(w[1], w[1]), "click AtividadesCheck");
        True(On("GameWin") && g.isDone);
    }

    [Fact]
    public void G15_compras_score_clamp_win_timeout()
    {
        var g = Play<Compras>(1, 1);
        Equal(("4:00", "0"), (Txt("ComprasClock"), Txt("ComprasScore")));
        // Exactly two slots hold seafood, and each slot's sprite comes from the list that matches
        // its kind.
        Equal(2, g.slots.Count(s => Var<SeaMeat>(s, "seameat") == SeaMeat.seafood));
        All(g.slots, s => Contains(s.sprite, Var<SeaMeat>(s, "seameat") == SeaMeat.seafood ? g.seafoods : g.meats));
        g.maxScore = 3;
        int Buy(SeaMeat k)
        {
            // Clicks the first slot holding kind k. Slot names are 1-based, hence the + 1. Returns
            // the score read right after the click.
            Do("click ComprasSlot" + (g.slots.FindIndex(s => Var<SeaMeat>(s, "seameat") == k) + 1));
            return g.score;
        }
        // Tuple elements are evaluated left to right, so the six purchases happen in order. Meat
        // at 0 leaves 0, two seafoods reach 2, meat brings 2 back to 0, and two more seafoods
        // reach 2 again.
        Equal((0, 1, 2, 0, 1, 2), (Buy(SeaMeat.meat), Buy(SeaMeat.seafood), Buy(SeaMeat.seafood), Buy(SeaMeat.meat), Buy(SeaMeat.seafood), Buy(SeaMeat.seafood)));
        Equal(("2", false), (Txt("ComprasScore"), On("GameWin")));
        // With maxScore set to 3, this third seafood in a row reaches the target and wins.
        Buy(SeaMeat.seafood);
        True(On("GameWin") && g.isDone);
        Do("click WinCloseButton", "click GameButton", "click OptionsButton");
        // The options panel is opened before play starts. With a timer of 2, the clock reads 0:01
        // after the 1.6 wait and only runs out once the panel is closed.
        g.timer = 2;
        Do("click IntroPlayButton", "wait 1.6");
        Equal(("0:01", false), (Txt("ComprasClock"), On("GameLose"))); // paused while the options are open
        Do("click OptionsButton");
        Until(() => On("GameLose"), 2);
        Equal(g.onLose, Txt("LoseBody"));
    }

    [Fact]
    public void G16_duas_especies()
    {
        var g = Play<DuasEspecies>(1, 2);
        var first = g.question.text;
        Do("drag Carminho Corais");
        // A wrong target tints its border but keeps the same question.
        Equal((true, first), (C<Image>("CoraisBorda").color.g < 1, g.question.text));
        Do("drag Carminho Algas");
        // The right answer moves on to a new question and shows two new targets.
        True(g.question.text != first && On("Escudo") && On("Abrigo"));
        Do("drag Carminho Escudo");
        True(C<Image>("EscudoBorda").color.g < 1 && !On("GameWin"));
        Do("drag Carminho Abrigo");
        True(On("GameWin") && g.isDone);
    }

    [Fact]
    public void G17_jobs_keyboard()
    {
        var g = Play<JobsKeyboard>(2, 1);
        for (int round = 1; round <= 4; round++)
        {
            // The word to type is the first entry of the game's jobsAtPlay list for the current
            // round.
            var job = ((List<Job>)F(g, "jobsAtPlay"))[0].name;
            var bars = ((List<RectTransform>)F(g, "bars")).Select(b => b.GetComponentInChildren<TMP_Text>()).ToList();
            int letters = job.Replace(" ", "").Length;
            // One letter in three is given and the rest are blank bars. For "pescador", with 8
            // letters, (8 + 2) / 3 = 3 letters are given and 8 - 3 = 5 bars remain.
            Equal(letters - (letters + 2) / 3, bars.Count);
            All(bars, b => Equal("", b.text));
            var all = g.answer.GetComponentsInChildren<TMP_Text>().ToList();
            // Each bar's key is the job's character at that bar's position among all the answer
            // texts. This relies on the texts lining up with the job's characters.
            var keys = bars.Select(b => "click Key" + job[all.IndexOf(b)]);
            if (round == 1)
            {
                StartsWith("desativado", Do("click JobsCheck"));
                Do("click KeyQ", "click JobsClear");
                Equal("", bars[0].text);
                // Filling every bar with X and checking must leave the counter at 0/4 and tint the
                // first bar.
                Do(bars.Select(_ => "click KeyX").Append("click JobsCheck").ToArray());
                Equal(("0/4", true), (g.counter.text, bars[0].color.g < 1));
                Do(bars.Select(_ => "click JobsClear").ToArray());
            }
            Do(keys.Append("click JobsCheck").ToArray());
            Equal(round + "/4", g.counter.text);
        }
        True(On("GameWin") && g.isDone);
    }

    [Fact]
    public void G18_lixo_no_oceano()
    {
        var g = Play<LixoNoOceano>(2, 2);
        DrifterController Next(Drifter kind)
        {
            DrifterController d = null;
            // Polls with a limit of 10 for a live drifter of the given kind. The assignment inside
            // the lambda hands the drifter it finds back to Next.
            Until(() => (d = UnityEngine.Object.FindObjectsOfType<DrifterController>().FirstOrDefault(x => x.data.Drifter == kind)) != null, 10);
            return d;
        }
        var trash = Next(Drifter.Trash);
        var at = trash.transform.position;
        Do("wait 0.1");
        // The trash moves on its own between two reads taken 0.1 apart.
        False(at == trash.transform.position);
        Do("click " + Name(trash));
        // Clicking trash opens its info panel and sets zaWarudo. The 0.3 wait then shows the
        // drifter standing still.
        True(On("LixoInfo") && g.zaWarudo);
        Equal(trash.data.Info, Txt("LixoInfoTexto"));
        at = trash.transform.position;
        Do("wait 0.3");
        Near(at, trash.transform.position);
        Do("click LixoInfoButton");
        // Closing the info panel scores 1. Clicking an Interaction drifter afterwards brings the
        // score back to 0.
        Equal((1, false), (g.score, On("LixoInfo")));
        Do("click " + Name(Next(Drifter.Interaction)));
        Equal(0, g.score);
        var edge = Next(Drifter.Trash).transform;
        // Pushes the drifter 999 units toward the side its right axis points to. The !edge check
        // waits for destruction, because a destroyed Unity object tests as null.
        edge.localPosition = new Vector3(999 * Math.Sign(edge.right.x), 0);
        Until(() => !edge, 1);
        g.maxScore = 1;
        // With maxScore at 1, one scored trash should win. Up to nine attempts allow for info
        // panels that must be closed first.
        for (int k = 0; k < 9 && !On("GameWin"); k++)
        {
            Do("click " + Name(Next(Drifter.Trash)));
            if (On("LixoInfo")) Do("click LixoInfoButton");
        }
        True(g.isDone);
        // Counts the children under every spawner, so the count can be compared again after the
        // wait.
        int drifting = g.spawners.Sum(s => s.childCount);
        Do("wait 2");
        Equal(drifting, g.spawners.Sum(s => s.childCount)); // no spawning after the win
        Do("click WinCloseButton", "click GameButton");
        g.timer = 0;
        Do("click IntroPlayButton");
        Until(() => On("GameLose"), 3);
        Equal(g.onLose, Txt("LoseBody"));
    }

    [Fact]
    public void G19_ocean_drag()
    {
        var g = Play<OceanDrag>(2, 0);
        var z = g.GetComponentsInChildren<ZoneMover>();
        Equal(5, z.Select(m => m.zone).Distinct().Count());
        // Spaces are named OceanSpace1 onward, so the zone's enum value plus one gives the space
        // name.
        string To(ZoneMover m, ZoneMover space) => $"drag {m.name} OceanSpace{(int)space.zone + 1}";
        Do("click OceanCheck");
        True(Logged("Incompleto"));
        // Same order as in G14: the first two movers are swapped, the rest go to their own spaces,
        // then the check runs.
        Do(z.Skip(2).Select(m => To(m, m)).Prepend(To(z[1], z[0])).Prepend(To(z[0], z[1])).Append("click OceanCheck").ToArray());
        False(On("GameWin"));
        // In this game the mover's text is tinted, not an image.
        NotEqual(1f, z[0].GetComponentInChildren<TMP_Text>().color.g);
        Until(() => z[0].transform.parent == g.words && z[1].transform.parent == g.words, 2);
        Do(To(z[0], z[0]), To(z[1], z[1]), "click OceanCheck");
        True(On("GameWin") && g.isDone);
    }
}
