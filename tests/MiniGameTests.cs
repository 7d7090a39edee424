/*
 * Plays the shooting, card and car mini games, together with the shared dialogue, level timer and
 * result panels, through the simulated host. Start resets the host and prefs, runs a scene builder
 * and then one frame. Click sets the mouse to world coordinates before pressing, and spreads press
 * and release over two frames. Key presses space and runs two frames. Results are read from named
 * Text objects, from whether an active level_result_panel exists, and from medal and award
 * properties stored through CProfileManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using game;
using MiniGame;
using BangGame;
using CardGame;
using CarGame;

public class MiniGameTests
{
    /// <summary>
    /// The builder runs after the prefs are cleared, so a builder that writes prefs, like the
    /// difficulty lambdas, keeps what it wrote.
    /// </summary>
    static void Start(System.Action build)
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        build();
        Host.Frame();
    }

    static void Click(float x, float y)
    {
        // The position is set before the press, so both the press frame and the release frame see
        // the same point.
        Host.MousePosition = new Vector3(x, y, 0);
        Host.SetMouseButton(0, true);
        Host.Frame();
        Host.SetMouseButton(0, false);
        Host.Frame();
    }

    static void Key()
    {
        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Host.Frame();
    }

    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
    /// <summary>
    /// GameObject.Find returns only active objects, so this is true only while the result panel is
    /// shown.
    /// </summary>
    static bool PanelOpen() { return GameObject.Find("level_result_panel") != null; }
    /// <summary>
    /// Medals are stored under keys of the form level&lt;number&gt;_medal, for example
    /// level3_medal.
    /// </summary>
    static int Medal(int level) { return CProfileManager.getProperty("level" + level + "_medal"); }
    /// <summary>
    /// Lists only the direct children, in their current order.
    /// </summary>
    static List<Transform> Children(string name) { return GameObject.Find(name).transform.Cast<Transform>().ToList(); }

    [Fact]
    public void Bang_ClickedTargetsScore_AndTheCountdownOpensTheResult()
    {
        Start(BangScene.Build);
        // Of the four clicks only one lands on a target, so the score is 1.
        Host.Run(1.5f);
        Click(-4, 1);
        Host.Run(1);
        Click(4, 1);
        Click(0, 1);
        Click(0, -3);
        Assert.Equal("1", Text("Score"));
        // Counting the click frames, the 100 s countdown has not run out after 96.5 s more, and 1
        // s later the result shows medal 1 and the ach_gun award.
        Host.Run(96.5f);
        Assert.False(PanelOpen());
        Host.Run(1);
        Assert.True(PanelOpen());
        Assert.Equal("Медаль: 1", Text("result_text"));
        Assert.Equal(1, Medal(BangScene.Level));
        Assert.Equal(1, CProfileManager.getProperty("ach_gun"));
    }

    [Fact]
    public void Bang_PatternDigitsPickPrefabs_OnlyOnFreePositions()
    {
        Host.Reset();
        BangScene.Build();
        // The pattern is replaced before the first frame, so the first spawn uses it.
        Object.FindObjectOfType<BangGameController>().Pattern = new List<int> { 1211 };
        Host.Frame();
        // Digits 1, 1, 2 fill the three places; the fourth digit finds no free place.
        List<Transform> live = Children("Targets");
        Assert.Equal(new[] { "Fish(Clone)", "Target(Clone)", "Target(Clone)" }, live.Select(t => t.name).OrderBy(n => n));
        // No two spawned objects share a position.
        Assert.Equal(3, live.Select(t => t.position.x).Distinct().Count());
        Host.Run(1.5f);
        Transform hit = live.First(t => t.name == "Target(Clone)");
        Click(hit.position.x, hit.position.y);
        // 0.5 s after the click, the next pattern has spawned into the freed place.
        Host.Run(0.5f);
        // The click freed one place: the next pattern puts one target there and drops the rest.
        List<Transform> now = Children("Targets").Except(live).ToList();
        Assert.Single(now);
        Assert.Equal(hit.position.x, now[0].position.x);
    }

    [Fact]
    public void Bang_AClickedTargetFreesItsPlaceOnce()
    {
        Host.Reset();
        BangScene.Build();
        BangGameController bang = Object.FindObjectOfType<BangGameController>();
        // With one target pattern every second and only the first position left, every spawn
        // competes for the same place.
        bang.Pattern = new List<int> { 1 };
        bang.PatternTime = 1;
        bang.Positions.RemoveRange(1, 2);
        Host.Frame();
        Host.Run(2.5f);
        Click(-4, 1);
        Host.Run(3);
        // The next target took the freed place; the clicked one's life ending does not free it again.
        Assert.Single(Children("Targets"));
    }

    [Fact]
    public void Countdown_LastsEightySecondsOnHard_AHundredOtherwise()
    {
        // On HARD the countdown ends at 80 s.
        Start(() => { Difficulty("HARD"); BangScene.Build(); });
        Host.Run(79.5f);
        Assert.False(PanelOpen());
        Host.Run(0.5f);
        Assert.True(PanelOpen());

        // On EASY the car game's countdown ends at 100 s, and its timer text uses minutes:seconds.
        Start(() => { Difficulty("EASY"); CarScene.Build(); });
        Host.Run(99.5f);
        Assert.False(PanelOpen());
        Assert.Equal("0:01", Text("Timer"));
        Host.Run(0.5f);
        Assert.True(PanelOpen());
        Assert.Equal("0:00", Text("Timer"));
    }

    static void Difficulty(string name)
    {
        // The difficulty key is prefixed with the current profile's name, so a profile has to
        // exist first.
        MenuScene.FirstProfile();
        PlayerPrefs.SetString(CProfileManager.getCurrentProfileName() + ".difficulty", name);
    }

    static Card CardAt(int i) { return GameObject.Find("card" + i).GetComponent<Card>(); }
    /// <summary>
    /// Reads the card's private face sprite, whose name tells which cards form a pair.
    /// </summary>
    static string Photo(Card c) { return Kit.Get<Sprite>(c, "CardSprite").name; }
    static void ClickCard(Card c) { Click(c.transform.position.x, c.transform.position.y); }

    [Fact]
    public void Card_PairsMatchAndFly_ThenDialogueAndLevelResult()
    {
        Start(CardScene.Build);
        Card[] cards = Enumerable.Range(0, 6).Select(CardAt).ToArray();
        for (int i = 0; i < 6; i++)
            for (int j = i + 1; j < 6; j++)
                if (Photo(cards[i]) == Photo(cards[j]))
                {
                    ClickCard(cards[i]);
                    ClickCard(cards[j]);
                    // Two seconds let a matched pair fly away before the next pair is clicked.
                    Host.Run(2);
                }
        Assert.All(cards, c => Assert.False(c.gameObject.activeSelf));
        // The score counts pairs turned, so three correct pairs give 3 and the timer stops once
        // the board is clear.
        Assert.Equal("Счет:\n3", Text("Score"));
        string stopped = Text("timing");
        Host.Run(3.5f);
        Assert.Equal(stopped, Text("timing"));
        Assert.True(GameObject.Find("fireworks"));
        Assert.Equal(Vector3.zero, GameObject.Find("slot0").transform.position);
        // Clearing the board starts the dialogue with time paused and the fireworks shown.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Every picture has its pair again!", Text("line"));
        // Two key presses end the dialogue, after which time runs again and the result panel gives
        // medal 3.
        Key();
        Host.Run(1);
        Key();
        Host.Run(1.5f);
        Assert.Equal(1, Time.timeScale);
        Assert.True(PanelOpen());
        Assert.Equal("Медаль: 3", Text("level_result_text"));
        Assert.Equal(3, Medal(CardScene.Level));
    }

    [Fact]
    public void Dialogue_PortraitWithNoNameAndNoUnderscoreShowsItsKey()
    {
        Start(CardScene.Build);
        // The stranger portrait has no name entry, so its name label shows the key stranger_name.
        Object.FindObjectOfType<CDialog>().MainStart(new[] { Sprite.Create("stranger"), Sprite.Create("elder") }, null, "card_dlg", true);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("stranger_name", new[] { Text("name_left"), Text("name_right") });
    }

    [Fact]
    public void Card_DealGivesEachTypeItsCount_MissFlipsBack_SameCardTwiceCountsOnce()
    {
        Start(CardScene.Build);
        Card[] cards = Enumerable.Range(0, 6).Select(CardAt).ToArray();
        // The deal puts two cards of each of the three pictures on the board.
        Assert.Equal(new[] { 2, 2, 2 }, cards.GroupBy(Photo).Select(g => g.Count()));
        Card a = cards[0];
        Card other = cards.First(c => Photo(c) != Photo(a));
        Card twin = cards.First(c => c != a && Photo(c) == Photo(a));

        ClickCard(a);
        ClickCard(other);
        // After a miss, 1.5 s later the card is closed and turned back while still active, and the
        // miss still adds to the score.
        Host.Run(1.5f);
        Assert.Equal("Счет:\n1", Text("Score"));
        Assert.False(Kit.Get<bool>(a, "isOpen"));
        Assert.Equal(Quaternion.identity, a.transform.rotation);
        Assert.True(a.gameObject.activeSelf);

        // Clicking an open card a second time does not add to the score.
        ClickCard(a);
        ClickCard(a);
        Assert.Equal("Счет:\n1", Text("Score"));
        ClickCard(twin);
        Host.Run(2);
        Assert.Equal("Счет:\n2", Text("Score"));
        Assert.False(a.gameObject.activeSelf);
        Assert.False(twin.gameObject.activeSelf);
        // The counter label is picked by the picture's position in mill, bridge, well, and reads 2
        // after the match.
        Assert.Equal("2", Text("count" + new[] { "card_mill", "card_bridge", "card_well" }.ToList().IndexOf(Photo(a))));
    }

    [Fact]
    public void Car_HoldSteers_BordersOverTheCarScore_CountdownOpensTheResult()
    {
        Start(CarScene.Build);
        Transform car = GameObject.Find("Car").transform;
        Host.Run(6);
        // After 6 s one border has scored and the car sits near (-0.954, 1.758).
        Assert.Equal("1", Text("Score"));
        Assert.True((new Vector3(-0.954f, 1.758f) - car.position).magnitude < 0.01f);
        Host.MousePosition = new Vector3(0.95f, -1.76f);
        // Holding the mouse at the opposite point for 1.5 s moves the car to about (0.954,
        // -1.758).
        Host.SetMouseButton(0, true);
        Host.Run(1.5f);
        Host.SetMouseButton(0, false);
        Host.Frame();
        Assert.True((new Vector3(0.954f, -1.758f) - car.position).magnitude < 0.01f);
        Host.Run(100);
        Assert.True(PanelOpen());
        Assert.Equal(3, Medal(CarScene.Level));
    }

    [Fact]
    public void Car_ABorderStayingOverTheCarScoresOnce()
    {
        Start(CarScene.Build);
        Host.Run(5.5f);
        // Zeroing the border's direction keeps it over the car, and the score still stays 1.
        Border coin = Object.FindObjectsOfType<Border>().Single(b => b.isHit);
        Kit.Set(coin, "direction", Vector3.zero);
        Host.Run(2);
        Assert.True(GameObject.Find("Car").GetComponent<Collider2D>().OverlapPoint(coin.transform.position));
        Assert.Equal("1", Text("Score"));
    }

    [Fact]
    public void Dialogue_ShowsLinesNamesAndPictures_PausesTime_EndsOnTheFirstMissingLine()
    {
        Start(CardScene.Build);
        CDialog dialog = Object.FindObjectOfType<CDialog>();
        Object.FindObjectOfType<InGameDialog>().StartInGameDialog(dialog);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Hero", Text("name_left"));
        Assert.Equal("Elder", Text("name_right"));
        // After 1 s the first line shows with its speaker, and the next key shows the plan_mill
        // picture bubble.
        Host.Run(1);
        Assert.Equal("Every picture has its pair again!", Text("line"));
        Assert.Equal("Hero", Text("speaker"));
        Key();
        Host.Run(1);
        Transform bubbles = GameObject.Find("bubbles").transform;
        Assert.Contains(bubbles.Cast<Transform>(), b => b.gameObject.activeSelf && b.name.StartsWith("image") && b.GetComponentsInChildren<Image>()[1].sprite.name == "plan_mill");
        // The last key ends the dialogue, restores time scale 1, hides the panel and deactivates
        // every bubble.
        Key();
        Assert.Equal(1, Time.timeScale);
        Assert.False(dialog.DialogPanel.activeSelf);
        Assert.DoesNotContain(bubbles.Cast<Transform>(), b => b.gameObject.activeSelf);

        // With an unknown dialogue key the dialogue closes at once and sets the time scale back to
        // 1.
        Time.timeScale = 0;
        CLevelConfig.Instance.dialog_key = "no_such_dialog";
        Object.FindObjectOfType<InGameDialog>().StartInGameDialog(dialog);
        Assert.False(dialog.DialogPanel.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LevelTiming_CountsGameTime_MedalAgainstGoldTime_ShiftAndStop()
    {
        Start(CardScene.Build);
        CLevelTiming timing = CLevelTiming.Instance;
        Host.Run(3.5f);
        Assert.Equal("0:03", Text("timing"));
        Assert.Equal(3, timing.medal);
        // No CLevelsConfig: the gold time is 550 s; 2 within 825 s, 1 within 1100 s.
        timing.ChangeCurentTimer(600);
        Assert.Equal(2, timing.medal);
        Assert.Equal("10:03", Text("timing"));
        // 903 s passes 825 and gives 1, 1103 s passes 1100 and gives 0, and taking off 1100
        // returns to 3 s and medal 3.
        timing.ChangeCurentTimer(300);
        Assert.Equal(1, timing.medal);
        timing.ChangeCurentTimer(200);
        Assert.Equal(0, timing.medal);
        timing.ChangeCurentTimer(-1100);
        Assert.Equal(3, timing.medal);
        // Once stopped, the timer no longer advances, and its text stays at 0:03.
        timing.StopTimer();
        Host.Run(2);
        Assert.Equal("0:03", Text("timing"));
    }

    [Fact]
    public void ResultPanels_KeepTheBestMedal_AfterAwardsReadTheOldOne()
    {
        Start(CardScene.Build);
        // Showing the panel right away stores medal 3 and raises ach_stars to 1.
        GameObject.Find("CardGame").transform.Find("level_result_panel").GetComponent<CLevelResult>().show();
        Assert.Equal(3, Medal(CardScene.Level));
        Assert.Equal(1, CProfileManager.getProperty("ach_stars"));

        // With a stored 3, a result of 1 is shown but the stored medal stays at 3.
        Start(() => { MenuScene.FirstProfile(); CProfileManager.setProperty("level" + BangScene.Level + "_medal", 3); BangScene.Build(); });
        Object.FindObjectOfType<BangGameController>().FinishGame();
        Assert.Equal("Медаль: 1", Text("result_text"));
        Assert.Equal(3, Medal(BangScene.Level));
    }
}
