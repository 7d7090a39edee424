/*
 * Drives the main menu, cartoon, award table, level config, menu hero, image gallery and tip code
 * through a simulated host, and checks what each one produces. Each test begins with Fresh, which
 * clears the host, the saved prefs and the two GameController statics that tests change, so no
 * test sees another's level number or cheat flag. Start then builds a named scene and runs one
 * frame so its components have started. After that, tests press buttons by name, click the mouse
 * or advance time with Host.Run. Profile data is read and written through CProfileManager, and the
 * open panel is read from Panel.CurentPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using game;

public class MenuAndServicesTests
{
    /// <summary>
    /// The collector test relies on the level number being 0 and cheats being off, so both are
    /// reset along with the host and prefs.
    /// </summary>
    static void Fresh()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        GameController.Current_level_number = 0;
        GameController.isGamePlayCheats = false;
    }

    static void Start(string scene)
    {
        Fresh();
        // Asserts made right after Start need one frame to have run so that scene components have
        // done their start work.
        Scenes.Build(scene);
        Host.Frame();
    }

    static void Press(string name)
    {
        // Invokes the click listeners of the first button whose object name matches exactly,
        // without going through an event system, then runs a frame so work the listener sets up
        // has happened; an unknown name fails the test rather than passing silently.
        foreach (Button b in Object.FindObjectsOfType<Button>())
            if (b.name == name) { b.onClick.Invoke(); Host.Frame(); return; }
        Assert.Fail("no button " + name);
    }

    static void Click()
    {
        // Press and release fall in separate frames, so code that watches for the button going
        // down and code that watches for it coming up each sees its edge once.
        Host.SetMouseButton(0, true); Host.Frame();
        Host.SetMouseButton(0, false); Host.Frame();
    }

    static string Text(string name)
    {
        // A missing object or a missing Text component throws, and that shows up as a test
        // failure.
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    static string OpenPanel()
    {
        // Gives the string "none" when no panel is current, so asserts can compare plain strings.
        return Panel.CurentPanel ? Panel.CurentPanel.name : "none";
    }

    [Fact]
    public void MainMenuWelcomesClosesPanelsOpensCartoonsAndQuits()
    {
        Start("menu");
        Assert.Equal("Welcome, Player!", Text("PlayerName"));
        Press("Collector");
        Assert.Equal("collection_close_panel", OpenPanel());
        // Escape both clears the current panel and removes the panel object, so Find no longer
        // returns it.
        Host.PressKey(KeyCode.Escape); Host.Frame();
        Assert.Equal("none", OpenPanel());
        Assert.Null(GameObject.Find("collection_close_panel"));
        Press("Cartoons");
        // Pressing Cartoons swaps the menu scene for the cartoon scene within the frame that Press
        // runs.
        Assert.Null(Object.FindObjectOfType<CMainMenuScene>());
        Assert.NotNull(Object.FindObjectOfType<CCartoonScene>());

        // Quit is pressed from a freshly built menu so the earlier scene swap does not matter.
        Start("menu");
        Press("Quit");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void FirstPlayOpensGameModePanelOnceThenPlayGoesToMap()
    {
        Start("menu");
        Press("Play");
        Assert.Equal("game_mode_panel", OpenPanel());
        // The first Play press is stored as a common profile property set to 1.
        Assert.Equal(1, CProfileManager.getCommonProperty("first_play_press"));
        // While the game mode panel is open, every button under Buttons is disabled and the scene
        // has not changed yet.
        Assert.All(GameObject.Find("Buttons").GetComponentsInChildren<Button>(), b => Assert.False(b.interactable));
        Assert.Equal("menu", Host.SceneName);
        // Closing the panel is what loads the map, with level 1 selected.
        Press("Close_button");
        Assert.Equal("MapScene", Host.SceneName);
        Assert.Equal(1, GameController.Current_level_number);

        // The flag is common to the profile's runs: a new menu goes straight to the map.
        Host.Reset();
        // Only the host and level are reset here, not the prefs, so the stored first-play flag
        // carries over to the new menu.
        GameController.Current_level_number = 0;
        Scenes.Build("menu");
        Host.Frame();
        Press("Play");
        Assert.Equal("none", OpenPanel());
        Assert.Equal("MapScene", Host.SceneName);
    }

    [Fact]
    public void CollectorModeOpensOnlyWithLevel48MedalOrCheats()
    {
        Start("menu");
        // Marking the first play as done keeps the game mode panel from intercepting the Collector
        // press.
        CProfileManager.setCommonProperty("first_play_press", 1);
        Press("Collector");
        Assert.Equal("collection_close_panel", OpenPanel());
        // With no medal and no cheats, the locked panel opens, the level stays 0 and the scene
        // stays the menu.
        Assert.Equal(0, GameController.Current_level_number);
        Assert.Equal("menu", Host.SceneName);

        // A level 48 medal unlocks the mode, and Collector then loads the map at level 1001.
        CProfileManager.setProperty("level48_medal", 1);
        Host.PressKey(KeyCode.Escape); Host.Frame();
        Press("Collector");
        Assert.Equal("MapScene", Host.SceneName);
        Assert.Equal(1001, GameController.Current_level_number);

        Start("menu");
        CProfileManager.setCommonProperty("first_play_press", 1);
        // The cheat flag alone unlocks the mode when the profile has no medal.
        GameController.isGamePlayCheats = true;
        Press("Collector");
        Assert.Equal("MapScene", Host.SceneName);
        Assert.Equal(1001, GameController.Current_level_number);
    }

    static AudioSource Music()
    {
        return GameObject.Find("CartuneMusic").GetComponent<AudioSource>();
    }

    [Fact]
    public void CartoonAdvancesByClickAndTimerChainsAndLoadsTheSceneAfter()
    {
        // Cartoon_Lv1 plays although level 1 has no medal.
        Start("cartoon");
        // The music starts below full volume and is at 1 by the time the second timed slide shows.
        Assert.Equal("Long ago a small village stood by the river.", Text("Text"));
        Assert.True(Music().isPlaying);
        Assert.True(Music().volume < 1f);
        Click();
        Assert.Equal("One night a storm broke the bridge and the mill.", Text("Text"));
        // Without a click, 4.1 s of play advances one slide by timer.
        Host.Run(4.1f);
        Assert.Equal("The villagers asked the hero for help.", Text("Text"));
        Assert.Equal(1f, Music().volume);
        Click();
        // The extra frame lets the first cartoon object go away and the chained one show its first
        // slide.
        Host.Frame();
        Assert.Null(GameObject.Find("Cartoon_Lv1"));
        Assert.Equal("The hero gathered the workers at dawn.", Text("Text"));
        // The Next button advances a slide just as a click does.
        Press("Next");
        Assert.Equal("And the rebuilding began.", Text("Text"));
        // Once the last slide's timer runs out, the map scene loads.
        Host.Run(4.1f);
        Assert.Equal("MapScene", Host.SceneName);
    }

    // Plays the event system's part: releasing the mouse on the Next button clicks it in that frame.
    class ReleaseClicksNext : MonoBehaviour
    {
        /// <summary>
        /// Runs in the same frame in which the cartoon sees the mouse release, so both the scene's
        /// click handling and the button fire together.
        /// </summary>
        void Update() { if (Input.GetMouseButtonUp(0)) GameObject.Find("Next").GetComponent<Button>().onClick.Invoke(); }
    }

    [Fact]
    public void CartoonButtonClickChangesOneSlide()
    {
        Start("cartoon");
        new GameObject("event_system").AddComponent<ReleaseClicksNext>();
        Click();
        // Although the release reaches both the click handling and the button, only one slide
        // advances.
        Assert.Equal("One night a storm broke the bridge and the mill.", Text("Text"));
    }

    [Fact]
    public void LevelCartoonWithoutMedalReturnsToMenu()
    {
        Fresh();
        Scenes.Build("cartoon");
        // The rename happens before the first frame, so at start the cartoon checks for a level 5
        // medal; without one it returns to the menu.
        Object.FindObjectOfType<CCartoonScene>().name = "Cartoon_Lv5";
        Host.Frame();
        Assert.NotNull(Object.FindObjectOfType<CMainMenuScene>());
        Assert.Null(Object.FindObjectOfType<CCartoonScene>());

        Host.Reset();
        // The medal is set after the reset, and with it the same cartoon stays and shows its first
        // slide.
        CProfileManager.setProperty("level5_medal", 1);
        Scenes.Build("cartoon");
        Object.FindObjectOfType<CCartoonScene>().name = "Cartoon_Lv5";
        Host.Frame();
        Assert.Null(Object.FindObjectOfType<CMainMenuScene>());
        Assert.Equal("Long ago a small village stood by the river.", Text("Text"));
    }

    [Fact]
    public void AwardLevelsGiveTheFirstValueForAFullKeyAndTheGoldLevelForG()
    {
        Start("menu");
        // The full key gives the table's first value, 3, and the _g suffix gives 30.
        Assert.Equal(3, CAwardLevelsHolder.Instance.getLevelByName("ach_stars"));
        Assert.Equal(30, CAwardLevelsHolder.Instance.getLevelByName("ach_stars_g"));
    }

    [Fact]
    public void AwardLevelSuffixesAndUnknownKeys()
    {
        Start("menu");
        CAwardLevelsHolder awards = CAwardLevelsHolder.Instance;
        // For ach_cola, _b gives 300 and _s gives 1000; an unknown suffix, an unknown base, an
        // empty suffix or a key without the ach_ prefix gives -1, and an unknown short name gives
        // an empty result.
        Assert.Equal(300, awards.getLevelByName("ach_cola_b"));
        Assert.Equal(1000, awards.getLevelByName("ach_cola_s"));
        Assert.Equal(-1, awards.getLevelByName("ach_cola_x"));
        Assert.Equal(-1, awards.getLevelByName("ach_nothing_g"));
        Assert.Equal(-1, awards.getLevelByName("ach_cola_"));
        Assert.Equal(-1, awards.getLevelByName("stars"));
        Assert.Empty(awards.getLevelsByShortName("ach_nothing"));
    }

    [Fact]
    public void LevelConfigGivesGoldTimeDiaryPageAndUpgradeCounts()
    {
        Start("menu");
        GameController.Current_level_number = 3;
        // With the menu's level config present, level 3 has a gold time of 220 s.
        Assert.Equal(220f, CLevelConfig.Gold_time);

        // Sprites are picked by level number, so level 1 takes "miller", and the diary text and
        // name keys are the sprite name plus _text and _name; level 2 has no sprite, so its photo
        // is null.
        CLevelsConfig.Instance.HeroSprites = new List<Sprite> { Sprite.Create("nobody"), Sprite.Create("miller") };
        GameController.Current_level_number = 1;
        DiaryPage page = CLevelConfig.diaryPage;
        Assert.Equal("miller", page.Photo.name);
        Assert.Equal("miller_text", page.MainText);
        Assert.Equal("miller_name", page.Name);
        GameController.Current_level_number = 2;
        Assert.Null(CLevelConfig.diaryPage.Photo);

        CLevelConfig config = new GameObject("config").AddComponent<CLevelConfig>();
        // Setting the food upgrade to 2 reads back 2, while setting the worker upgrade to 5 reads
        // back 1.
        config.SetUprgadeCountByType(E_UPGRADE_TYPE.E_FOOD_UPGRADE, 2);
        config.SetUprgadeCountByType(E_UPGRADE_TYPE.E_WORKER_UPGRADE, 5);
        Assert.Equal(2, config.GetUprgadeCountByType(E_UPGRADE_TYPE.E_FOOD_UPGRADE));
        Assert.Equal(1, config.GetUprgadeCountByType(E_UPGRADE_TYPE.E_WORKER_UPGRADE));

        Host.Reset();
        // After a host reset there is no level config, and Gold_time gives 550 s.
        Assert.Equal(550f, CLevelConfig.Gold_time);
    }

    [Fact]
    public void GoldTimeByLevelRangeAndDifficulty()
    {
        Start("menu");
        CLevelsConfig levels = CLevelsConfig.Instance;
        // Each list begins with a 0 entry: level 102 reads index 2 of the extra lists, 1001 and
        // 1002 read indexes 1 and 2 of the collector lists, and 1005 is past the end, giving 0.
        levels.ExtraLevelsGoldTime.AddRange(new[] { 0f, 100f, 110f });
        levels.CollectorGoldTime.AddRange(new[] { 0f, 200f, 210f });
        levels.HardExtraLevelsGoldTime.AddRange(new[] { 0f, 90f, 95f });
        levels.HardCollectorGoldTime.AddRange(new[] { 0f, 190f, 195f });
        // For the same level 1, easy gives 240 s and hard gives 200 s; level 50 on normal gives
        // 180 s.
        Assert.Equal(180f, levels.getGoldTime(50, DIFFICULTY_NAMES.NORMAL));
        Assert.Equal(240f, levels.getGoldTime(1, DIFFICULTY_NAMES.EASY));
        Assert.Equal(200f, levels.getGoldTime(1, DIFFICULTY_NAMES.HARD));
        Assert.Equal(110f, levels.getGoldTime(102, DIFFICULTY_NAMES.NORMAL));
        Assert.Equal(95f, levels.getGoldTime(102, DIFFICULTY_NAMES.HARD));
        Assert.Equal(200f, levels.getGoldTime(1001, DIFFICULTY_NAMES.NORMAL));
        Assert.Equal(195f, levels.getGoldTime(1002, DIFFICULTY_NAMES.HARD));
        Assert.Equal(0f, levels.getGoldTime(1005, DIFFICULTY_NAMES.NORMAL));

        // The difficulty is read from the Player profile's prefs, so HARD turns level 3's 220 s
        // into 180 s.
        PlayerPrefs.SetString("Player.difficulty", "HARD");
        GameController.Current_level_number = 3;
        Assert.Equal(180f, CLevelConfig.Gold_time);
    }

    static Animator Hero()
    {
        return GameObject.Find("MenuHero").GetComponent<Animator>();
    }

    [Fact]
    public void MenuHeroWalksAtRandomSpeedPicksWeightedIdleAndDiesWithDeathAvatar()
    {
        Start("menu");
        Animator hero = Hero();
        float speed = hero.GetFloat("speed");
        // The walk speed is drawn between 0.9 and 1.2, and entering walk sets transitionIndex to
        // 1.
        Assert.InRange(speed, 0.9f, 1.2f);
        Assert.Equal(1, hero.GetInteger("transitionIndex"));

        // Weights 1 and 3: the second idle comes about three times as often.
        int[] picks = new int[3];
        // 400 draws are enough for the 1:3 ratio to fall within the loose 2x to 4x bounds below,
        // and index 0 is never drawn.
        for (int i = 0; i < 400; i++)
        {
            hero.Play("idle");
            picks[hero.GetInteger("transitionIndex")]++;
        }
        Assert.Equal(0, picks[0]);
        Assert.InRange(picks[2], picks[1] * 2, picks[1] * 4);

        // Going back to walk keeps the speed drawn at start and resets the index to 1.
        hero.Play("walk");
        Host.Frame();
        Assert.Equal(speed, hero.GetFloat("speed"));
        Assert.Equal(1, hero.GetInteger("transitionIndex"));
        hero.Play("death");
        // Entering death swaps the animator's avatar.
        Assert.Equal("death_avatar", hero.avatar.name);
    }

    static int Index(CImageHolder holder)
    {
        // Reads the holder's private index so the timer's progress can be checked without
        // comparing sprites.
        return Kit.Get<int>(holder, "curentIndex");
    }

    [Fact]
    public void ImageHolderPagesWithinBoundsAndSwitchesByTimer()
    {
        Start("menu");
        CImageHolder holder = Object.FindObjectOfType<CImageHolder>();
        Image image = holder.GetComponent<Image>();
        // With three pictures at indexes 0 to 2, stepping before the first or past the last
        // returns false, as do SetSpriteByIndex(2) while on 2 and SetSpriteByIndex(-1).
        Assert.False(holder.PrivSprite());
        Assert.True(holder.NextSprite());
        Assert.True(holder.NextSprite());
        Assert.Equal("gallery_2", image.sprite.name);
        Assert.False(holder.NextSprite());
        Assert.False(holder.SetSpriteByIndex(2));
        Assert.False(holder.SetSpriteByIndex(-1));
        Assert.True(holder.PrivSprite());
        Assert.Equal("gallery_1", image.sprite.name);

        // Three pictures over 2 s: a switch every second, then it stops on the last.
        Press("Gallery_play");
        Assert.Equal(0, Index(holder));
        // 1.05 s moves one step, another second moves to the last, and 3 s more leaves it on index
        // 2.
        Host.Run(1.05f);
        Assert.Equal(1, Index(holder));
        Host.Run(1f);
        Assert.Equal(2, Index(holder));
        Assert.Equal("gallery_2", image.sprite.name);
        Host.Run(3f);
        Assert.Equal(2, Index(holder));
    }

    [Fact]
    public void TipFadesOutInItsLastSecond()
    {
        Start("menu");
        CDisappear tip = Object.FindObjectOfType<CDisappear>();
        Press("Tip_button");
        // Pressing the tip button places the tip at (0, 2, 0).
        Assert.Equal(new Vector3(0f, 2f, 0f), tip.transform.position);
        Host.Run(1.5f);
        // The tip stays opaque at 1.5 s, is partly faded at 2.5 s and is fully transparent by 3.5
        // s.
        Assert.True(tip.image.color.a >= 1f);
        Host.Run(1f);
        Assert.InRange(tip.image.color.a, 0.1f, 0.9f);
        Host.Run(1f);
        Assert.True(tip.image.color.a <= 0f);
    }
}
