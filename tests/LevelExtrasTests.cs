/*
 * End-to-end checks of the level's extra systems: the skill bar, difficulty, hero skills from the
 * profile, enemies, the hero's fights and the result screen, all driven through the Host frame
 * loop. Each test begins with Start, which resets the host, may wipe PlayerPrefs, creates the
 * first profile, may store a difficulty, builds the "level" scene and runs one frame, so any
 * setting must be written before that build. Private state is read with Kit.Get by field name.
 * Those names are strings, so the compiler does not check them against the game classes. The tests
 * share static singletons such as CLevelController.Instance and Host, so they depend on the
 * assembly-wide setting that turns off test parallelization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using game;

public class LevelExtrasTests
{
    // BaseResources: 0 food, 1 cola (the drink), 2 materials, 3 gold, 4 water.
    static Sprite R(int i) { return ResourceList.BaseResources[i]; }
    /// <summary>
    /// The level's stock of one base resource, read from the controller's "resources" list and
    /// indexed by that resource's sprite.
    /// </summary>
    static int Stock(int i) { return Kit.Get<ResourceList>(CLevelController.Instance, "resources")[R(i)]; }
    /// <summary>
    /// The first worker's speed. The tests use it to measure both the speed skill and the hero's
    /// speed skill.
    /// </summary>
    static float Speed { get { return LevelScene.Workers[0].speed; } }
    /// <summary>
    /// Always the first enemy of the first base. The reuse test asserts that the same object comes
    /// back from the pool, so this reference stays valid after a death.
    /// </summary>
    static CEnemy Enemy { get { return LevelScene.Enemies.enemies_base[0].enemies[0]; } }
    static float HP(CEnemy e) { return Kit.Get<float>(e, "current_HP"); }
    /// <summary>
    /// Visible only when the enemy has at least one renderer in AllRenderer and isVisible also
    /// agrees.
    /// </summary>
    static bool Seen(CEnemy e) { return Kit.Get<List<Renderer>>(e, "AllRenderer").Count > 0 && e.isVisible(); }
    static int Award(string key) { return Kit.Get<Dictionary<string, int>>(LevelScene.Awards, "level_awards")[key]; }

    /// <summary>
    /// DeleteAll comes before FirstProfile, so keepProfile: true carries the previous run's awards
    /// into the new level. The difficulty is written after the profile and before Scenes.Build, so
    /// the level that is built reads it.
    /// </summary>
    static void Start(string difficulty = null, bool keepProfile = false)
    {
        Host.Reset();
        if (!keepProfile)
            PlayerPrefs.DeleteAll();
        MenuScene.FirstProfile();
        if (difficulty != null)
            PlayerPrefs.SetString("Player.difficulty", difficulty);
        Scenes.Build("level");
        Host.Frame();
    }

    /// <summary>
    /// Adds count to the cola slot only. The array follows the BaseResources order, so index 1 is
    /// the drink.
    /// </summary>
    static void Drink(int count) { CLevelController.Instance.AddResource(new ResourceList(new[] { 0, count, 0, 0, 0 })); }

    /// <summary>
    /// Looks the button up by the name "BUTTON_" plus the enum name. It returns null when no such
    /// object exists, which is how the easy test detects a skill that was removed.
    /// </summary>
    static Button Skill(E_SKILL_TYPE type)
    {
        GameObject go = GameObject.Find("BUTTON_" + type);
        return go ? go.GetComponent<Button>() : null;
    }

    /// <summary>
    /// The interactable check comes first because invoking onClick directly calls the listeners
    /// whatever the button's state. The frame afterwards lets the level react to the press.
    /// </summary>
    static void Press(E_SKILL_TYPE type)
    {
        Assert.True(Skill(type).interactable, type + " is not interactable");
        Skill(type).onClick.Invoke();
        Host.Frame();
    }

    /// <summary>
    /// Press and release fall in two separate frames, so the game sees a button-down frame followed
    /// by a button-up frame.
    /// </summary>
    static void Click(Vector3 at)
    {
        Host.MousePosition = at;
        Host.SetMouseButton(0, true); Host.Frame();
        Host.SetMouseButton(0, false); Host.Frame();
    }

    /// <summary>
    /// done() is checked before every frame, so a condition that is already true costs no frame. t
    /// counts simulated seconds in steps of Host.FrameTime, and the assert fails once the limit is
    /// reached.
    /// </summary>
    static void RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; !done(); t += Host.FrameTime)
        {
            Assert.True(t < seconds, "timed out");
            Host.Frame();
        }
    }

    [Fact]
    public void SkillBarFromConfig_EachSkillChangesTheGame()
    {
        Start();
        Assert.Equal(5, LevelScene.Skills.GetComponentsInChildren<CSkillButton>().Length);
        Assert.Equal("skill_tip5", LevelScene.Skills.GetComponentInChildren<CImageHolder>().GetComponent<Image>().sprite.name);
        Drink(25);

        Press(E_SKILL_TYPE.E_SKILL_FAST_SPEED);
        // The speed goes from the base 3 to 4.5, which is 1.5 times as fast.
        Assert.Equal(4.5f, Speed, 3);
        Assert.Equal(20, Stock(1));
        // Every press adds one ach_bonus. Five presses give the 5 asserted at the end, and those
        // five presses together use up all 25 drink, so cola reads 0 there.
        Assert.Equal(1, Award("ach_bonus"));

        Host.Run(6);
        Press(E_SKILL_TYPE.E_SKILL_FREEZE);
        // The freeze is pressed after 6 simulated seconds, and the level timer field then has to
        // read between 1 and 1.5.
        Assert.InRange(Kit.Get<float>(CLevelTiming.Instance, "curentTime"), 1f, 1.5f);

        Press(E_SKILL_TYPE.E_SKILL_MORE_RES);
        // With the more-resources skill running, an income of 10 gold comes out as 20.
        Assert.Equal(20, CLevelController.Instance.UseAllIncomeResourcesBonus(new ResourceList(new[] { 0, 0, 0, 10, 0 }))[R(3)]);

        // The third worker starts inactive, and only the plus-worker skill brings it in.
        Assert.True(LevelScene.Workers[2].isInactiv);
        Press(E_SKILL_TYPE.E_SKILL_PLUS_WORKER);
        Assert.False(LevelScene.Workers[2].isInactiv);

        // The well's timed stage has given 5 water already.
        Press(E_SKILL_TYPE.E_SKILL_PLUS_RES);
        Assert.Equal(new[] { 40, 0, 30, 20, 25 }, new[] { Stock(0), Stock(1), Stock(2), Stock(3), Stock(4) });
        Assert.Equal(5, Award("ach_bonus"));
    }

    [Fact]
    public void SpeedUpUndoneAfterItsTime_ThenPriceRisesBy15_RefusedWithoutDrink()
    {
        Start();
        Button speed = Skill(E_SKILL_TYPE.E_SKILL_FAST_SPEED);
        // The button is off while there is no drink, because the first speed-up costs 5.
        Assert.False(speed.interactable);
        Drink(5);
        Press(E_SKILL_TYPE.E_SKILL_FAST_SPEED);
        Assert.Equal(0, Stock(1));
        Assert.False(speed.interactable);
        Drink(30);
        // The skill lasts 10 s, so at 9.5 s it is still running and the 30 drink makes no
        // difference.
        Host.Run(9.5f);
        // Still running: the button stays off whatever the stock.
        Assert.Equal(4.5f, Speed, 3);
        Assert.False(speed.interactable);
        Host.Run(0.6f);
        // At 10.1 s the speed-up has ended. The price is now 5 + 15 = 20, and with 30 drink the
        // button turns back on.
        Assert.Equal(3f, Speed, 3);
        Assert.Equal(20, Kit.Get<ResourceList>(speed.GetComponent<CSkillButton>(), "need_resource")[R(1)]);
        Assert.True(speed.interactable);
        Press(E_SKILL_TYPE.E_SKILL_FAST_SPEED);
        // 30 − 20 leaves 10 drink.
        Assert.Equal(10, Stock(1));
        Host.Run(10.1f);
        // After the second run the price goes up again, 20 + 15 = 35. That is more than the 10
        // drink in stock, so the button stays off and nothing is charged.
        Assert.Equal(35, Kit.Get<ResourceList>(speed.GetComponent<CSkillButton>(), "need_resource")[R(1)]);
        Assert.False(speed.interactable);
        Assert.Equal(10, Stock(1));
    }

    [Fact]
    public void EasyDifficulty_SwapsFreezeForPlusWorker()
    {
        // Start stores "EASY" under Player.difficulty before the level is built.
        Start("EASY");
        Assert.Null(Skill(E_SKILL_TYPE.E_SKILL_FREEZE));
        Assert.NotNull(Skill(E_SKILL_TYPE.E_SKILL_PLUS_WORKER));
        Assert.Equal(4, LevelScene.Skills.GetComponentsInChildren<CSkillButton>().Length);
        Assert.Equal("skill_tip4", LevelScene.Skills.GetComponentInChildren<CImageHolder>().GetComponent<Image>().sprite.name);
        // The configuration's skill list itself lacks the freeze, not just the button row.
        Assert.DoesNotContain(LevelScene.Config.skills, s => s.skill == E_SKILL_TYPE.E_SKILL_FREEZE);
    }

    [Fact]
    public void HeroSkillsFromProfile_RaiseSpeedIncomeAndSkillTime()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        MenuScene.FirstProfile();
        CProfileManager.setProperty("skill1_percent", 10);
        CProfileManager.setProperty("skill2_percent", 50);
        CProfileManager.setProperty("skill3_percent", 20);
        CProfileManager.setProperty("skill4_percent", 20);
        Scenes.Build("level");
        Host.Frame();
        // On the first frame the hero's speed bonus has not been applied yet. Within 0.2 s it has,
        // and 3 times 1.5 gives 4.5.
        Assert.Equal(3f, Speed, 3);
        Host.Run(0.2f);
        CInGameHeroSkills skills = LevelScene.HeroSkills;
        Assert.Equal(10, skills.rain_shtorm_timer_percent);
        Assert.Equal(4.5f, Speed, 3);
        // A food income of 10 comes out as 12, a 20 percent raise.
        Assert.Equal(12, CLevelController.Instance.UseAllIncomeResourcesBonus(new ResourceList(new[] { 10, 0, 0, 0, 0 }))[R(0)]);

        // The speed-up skill lasts 20 percent longer: 12 seconds instead of 10.
        Drink(5);
        Press(E_SKILL_TYPE.E_SKILL_FAST_SPEED);
        // The speed skill on top of the hero's bonus: 4.5 × 1.5 = 6.75.
        Assert.Equal(6.75f, Speed, 3);
        Host.Run(11.5f);
        Assert.Equal(6.75f, Speed, 3);
        // The button stays on as long, so the skill cannot be bought again while it runs.
        Assert.True(Skill(E_SKILL_TYPE.E_SKILL_FAST_SPEED).GetComponent<CSkillButton>().isTimerActive);
        Host.Run(0.6f);
        // At 12.1 s the skill is over and the speed falls back to the hero's 4.5.
        Assert.Equal(4.5f, Speed, 3);
        Assert.False(Skill(E_SKILL_TYPE.E_SKILL_FAST_SPEED).GetComponent<CSkillButton>().isTimerActive);
    }

    [Fact]
    public void ClickedEnemySendsTheHero_WhoKillsIt_ItReturnsToThePool()
    {
        Start();
        // Enemies appear within 9 s of the start.
        RunUntil(() => Seen(Enemy), 9);
        CHero hero = LevelScene.Hero;
        FightingWeapon weapon = hero.GetComponent<FightingWeapon>();
        Host.Run(1);
        // The click lands 1.5 units above the enemy's transform position.
        Click(Enemy.transform.position + new Vector3(0, 1.5f));
        Assert.Same(Enemy, weapon.target_enemy);
        Assert.True(hero.isMoving);
        // The weapon only turns on once the hero has reached the enemy, within 5 s.
        RunUntil(() => weapon.enabled, 5);
        RunUntil(() => !Enemy.isAlive(), 3);
        // A kill turns the weapon off and clears its target.
        Assert.False(weapon.enabled);
        Assert.Null(weapon.target_enemy);
        RunUntil(() => hero.isInHome(), 6);
        // The death fades for 3 s after a second; then the enemy is hidden and back in the pool.
        RunUntil(() => !Seen(Enemy), 3);
        // Once hidden, the enemy no longer counts for its base.
        Assert.Equal(0, Kit.Get<int>(LevelScene.Enemies.enemies_base[0], "currentCount"));
        RunUntil(() => Seen(Enemy), 9);
        // The same pooled enemy comes back with 3 HP again.
        Assert.Equal(3f, HP(Enemy));
    }

    [Fact]
    public void Enemy_PingPongsAlongItsPath_ScaresWorkers_ReturnsToPoolForReuse()
    {
        Start();
        RunUntil(() => Seen(Enemy), 9);
        CEnemy enemy = Enemy;
        // Path (4,0) (0,0) (-4,0): the target index runs 1, 2, 1, 0, 1.
        List<int> seen = new List<int> { Kit.Get<int>(enemy, "moveIndex") };
        // The loop is capped at 600 frames so that a stuck enemy fails on the final assert instead
        // of hanging. It records only changes of index.
        for (int i = 0; i < 600 && seen.Count < 5; i++)
        {
            Host.Frame();
            int index = Kit.Get<int>(enemy, "moveIndex");
            if (index != seen[seen.Count - 1])
                seen.Add(index);
        }
        Assert.Equal(new List<int> { 1, 2, 1, 0, 1 }, seen);
        // The fifth entry is recorded when target 0 at (4,0) is reached and the index turns back
        // to 1, so the enemy stands near x = 4 (checked to one decimal).
        Assert.Equal(4f, enemy.transform.position.x, 1);

        CWorker worker = LevelScene.Workers[0];
        worker.setVisible(true);
        // The worker is put half a unit from the enemy, and one frame is enough for it to panic
        // and start moving.
        worker.setCurrentPosition(enemy.transform.position + new Vector3(0.5f, 0));
        Host.Frame();
        Assert.True(worker.isWorkerInPanic());
        Assert.True(worker.isMoving);

        enemy.HitEnemy(3);
        // A second hit before the die state counts no second death.
        enemy.HitEnemy(3);
        Assert.False(enemy.isAlive());
        // One second plus the 3 s fade from the earlier test makes 4 s, so 4.1 s is enough for the
        // enemy to be hidden.
        Host.Run(4.1f);
        Assert.False(Seen(enemy));
        Assert.Equal(0, Kit.Get<int>(LevelScene.Enemies.enemies_base[0], "currentCount"));
        Assert.Same(enemy, Enemy);
        RunUntil(() => Seen(enemy), 9);
        Assert.True(enemy.isAlive());
        // The enemy respawns at the start of its path, x = 4.
        Assert.Equal(4f, enemy.transform.position.x, 1);
    }

    [Fact]
    public void HeroFight_HitsEachAttackTime_EndsOnTheKill()
    {
        Start();
        RunUntil(() => Seen(Enemy), 9);
        FightingWeapon weapon = LevelScene.Hero.GetComponent<FightingWeapon>();
        Click(Enemy.transform.position + new Vector3(0, 1.5f));
        RunUntil(() => weapon.enabled, 8);
        // The first hit lands at once, then one every 0.5 s: 3 HP last 1 s.
        Assert.Equal(2f, HP(Enemy));
        Host.Run(0.45f);
        // At 0.45 s the second hit has not come yet. By 0.55 s it has.
        Assert.Equal(2f, HP(Enemy));
        Assert.True(weapon.enabled);
        Host.Run(0.1f);
        Assert.Equal(1f, HP(Enemy));
        Host.Run(0.5f);
        // The third hit at about 1.05 s kills the enemy. The weapon turns off and the hero starts
        // moving again.
        Assert.Equal(0f, HP(Enemy));
        Assert.False(weapon.enabled);
        Assert.True(LevelScene.Hero.isMoving);
        Host.Run(1);
        // No hits land after the kill: HP stays at 0.
        Assert.Equal(0f, HP(Enemy));
    }

    [Fact]
    public void LastStageOpensResult_SaveResultsAddsAwardsToProfile()
    {
        Start();
        // With the enemy base off, the stage run to the end is not disturbed.
        LevelScene.Enemies.gameObject.SetActive(false);
        Drink(5);
        // The speed skill is used so that the result has an ach_bonus of 1 to save.
        Press(E_SKILL_TYPE.E_SKILL_FAST_SPEED);
        GameObject.Find("grow_button").GetComponent<Button>().onClick.Invoke();
        Host.Frame();
        Click(new Vector3(8, 0.8f));
        // The result panel opens by itself after the last stage, within 15 s.
        RunUntil(() => LevelScene.Result.gameObject.activeSelf, 15);
        Assert.Equal(1, CProfileManager.getProperty("ach_bonus"));
        Assert.Equal(5, CProfileManager.getProperty("ach_materials"));
        Assert.Equal(1, CProfileManager.getProperty("ach_stars"));
        Assert.Equal(1, CProfileManager.getProperty("ach_sweetMan"));
        Assert.Equal(3, CProfileManager.getProperty("level3_medal"));
    }

    [Fact]
    public void Awards_AddedToEarlierTotals_FullMedalAwardGivenOnce()
    {
        Start();
        // ach_bonus is seeded at 7 so the test can show that the level's 1 is added to it, giving
        // 8.
        CProfileManager.setProperty("ach_bonus", 7);
        Drink(5);
        Press(E_SKILL_TYPE.E_SKILL_FAST_SPEED);
        LevelScene.Result.show();
        Assert.Equal(8, CProfileManager.getProperty("ach_bonus"));
        Assert.Equal(1, CProfileManager.getProperty("ach_stars"));

        Start(keepProfile: true);
        // The second level uses no skill, so the result has no new bonus to add, and ach_bonus
        // stays 8.
        LevelScene.Result.show();
        Assert.Equal(8, CProfileManager.getProperty("ach_bonus"));
        // ach_stars is still 1, so this award is not given a second time. ach_sweetMan, though,
        // rises to 2, so it is counted on every result.
        Assert.Equal(1, CProfileManager.getProperty("ach_stars"));
        Assert.Equal(2, CProfileManager.getProperty("ach_sweetMan"));
    }
}
