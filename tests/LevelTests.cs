/*
 * Scenario tests for the base level. They cover ordering workers by clicking objects, paying and
 * refunding prices, stage progress, hover bubbles, income pop-ups, upgrades and income bonuses,
 * and the waypoint graph used for paths. Start resets Host and PlayerPrefs, zeroes CIncomeText's
 * static LastTime through reflection, builds the "level" scene, turns off EnemyController if it is
 * there, and runs one frame. Graph instead builds a small separate scene with only a Graf and a
 * CWaypoins. Objects and workers are found by GameObject name, and private fields are read through
 * Kit.Get by string, so renames surface only when the tests run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using game;
using Object = UnityEngine.Object;

public class LevelTests
{
    // BaseResources: 0 food, 1 cola, 2 materials, 3 gold, 4 water.
    static Sprite R(int i) { return ResourceList.BaseResources[i]; }
    /// <summary>
    /// Same reading as in the extras tests: the controller's "resources" list, indexed by a base
    /// resource's sprite.
    /// </summary>
    static int Stock(int i) { return Kit.Get<ResourceList>(CLevelController.Instance, "resources")[R(i)]; }
    static CWorker W(int i) { return GameObject.Find("worker" + i).GetComponent<CWorker>(); }
    static CUniversalObject Obj(string name) { return GameObject.Find(name).GetComponent<CUniversalObject>(); }

    static void Start()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        // Pop-ups queue on a static time; each test's clock starts at zero again.
        typeof(CIncomeText).GetField("LastTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
        Scenes.Build("level");
        // The enemy base (level extras) would scare the workers on the road.
        GameObject enemies = GameObject.Find("EnemyController");
        // Find gives null when the scene has no enemy base, so that case is skipped.
        if (enemies != null)
            enemies.SetActive(false);
        Host.Frame();
    }

    /// <summary>
    /// Button 0 is the left mouse button; 1 is the right button, which cancels an order.
    /// </summary>
    static void Click(Vector3 at, int button = 0)
    {
        Host.MousePosition = at;
        Host.SetMouseButton(button, true); Host.Frame();
        Host.SetMouseButton(button, false); Host.Frame();
    }

    /// <summary>
    /// done() is checked before every frame, and the limit is in simulated seconds.
    /// </summary>
    static void RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; !done(); t += Host.FrameTime)
        {
            Assert.True(t < seconds, "timed out");
            Host.Frame();
        }
    }

    // 0 -1- 3 and 0 -2- 3 around a square, 4 on its own.
    static CWaypoins Graph()
    {
        Host.Reset();
        Host.BeginScene("graph");
        GameObject go = new GameObject("graph");
        Graf graf = go.AddComponent<Graf>();
        graf.points.AddRange(new[] { new Vector3(0, 0), new Vector3(1, 0), new Vector3(1, 1), new Vector3(2, 0), new Vector3(5, 5) });
        // There is one empty property string per point, so both lists have five entries.
        graf.pointProperties.AddRange(new[] { "", "", "", "", "" });
        graf.edges.AddRange(new[] { new Graf.Edge(0, 1), new Graf.Edge(1, 3), new Graf.Edge(0, 2), new Graf.Edge(2, 3) });
        // CWaypoins is added only after the Graf is filled, and EndScene closes the scene before
        // the test reads the graph.
        CWaypoins w = go.AddComponent<CWaypoins>();
        Host.EndScene();
        return w;
    }

    /// <summary>
    /// Clicks exactly at the object's transform position.
    /// </summary>
    static void Clicked(string name, int button = 0) { Click(Obj(name).transform.position, button); }

    /// <summary>
    /// Unlike the extras tests' Press, this does not check interactable first. The frame afterwards
    /// lets the click take effect.
    /// </summary>
    static void Press(string name)
    {
        GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
        Host.Frame();
    }

    [Fact]
    public void ClickPaysAndSendsWorker_WorkAdvancesStage_BagCountedOnceAtHome()
    {
        Start();
        CUniversalObject mine = Obj("mine");
        Clicked("mine");
        // Ordering the mine costs 5 food, taking it from 20 to 15.
        Assert.Equal(15, Stock(0));
        Assert.Same(mine, W(1).getTarget());
        RunUntil(() => mine.config.current_stage == 2, 15);
        // Work done: the income is counted for the level, the stock gets it from the bag at home.
        Assert.Equal(10, CLevelController.Instance.all_level_resource[R(3)]);
        Assert.Equal(0, Stock(3));
        Assert.Null(W(1).getTarget());
        RunUntil(() => Stock(3) == 10, 15);
        Assert.True(W(1).isInHome());
        // The total is still 10 after the bag is emptied at home, so the income is counted only
        // once.
        Assert.Equal(10, CLevelController.Instance.all_level_resource[R(3)]);
        Assert.True(W(1).isFreeState());
    }

    [Fact]
    public void HoverShowsBubble_RightClickCancelsWithRefund()
    {
        Start();
        Host.MousePosition = Obj("mine").transform.position;
        // The bubble appears after the mouse has rested on the mine for 0.5 s.
        Host.Run(0.5f);
        Assert.Equal("Gold mine", GameObject.Find("bubble_title").GetComponent<Text>().text);
        Assert.Equal("-5 food worker", GameObject.Find("bubble_need").GetComponent<Text>().text);
        Assert.Equal("+10 gold", GameObject.Find("bubble_income").GetComponent<Text>().text);

        Clicked("mine");
        Assert.Equal(15, Stock(0));
        // A click closes the bubble.
        Assert.Null(GameObject.Find("bubble"));
        Host.Run(1);
        Clicked("mine", 1);
        // The right click refunds the 5 food, back to 20, clears the worker's target and removes
        // the order mark.
        Assert.Equal(20, Stock(0));
        Assert.Null(W(1).getTarget());
        Assert.Equal(0, Obj("mine").getVMarkerState());
        RunUntil(() => W(1).isInHome(), 5);
        Host.Run(5);
        // Five seconds after the worker gets home the stage is still 1, so no work was done.
        Assert.Equal(1, Obj("mine").config.current_stage);
    }

    [Fact]
    public void NotEnoughResourcesOrBlockedStage_RefusedWithRedFlash()
    {
        Start();
        CUniversalObject mine = Obj("mine");
        // Stage 2 is forced to stand in for a stage that cannot be ordered.
        mine.config.current_stage = 2;
        Clicked("mine");
        // Nothing is charged and no worker goes.
        Assert.Equal(20, Stock(0));
        Assert.Null(W(1).getTarget());
        Assert.True(Kit.Get<bool>(mine.GetComponentInChildren<HitImage>(), "isTempColor"));
        Host.Run(1);
        // The red flash ends within a second.
        Assert.False(Kit.Get<bool>(mine.GetComponentInChildren<HitImage>(), "isTempColor"));

        // A tree waits for magic: no price asked, no worker, a red flash.
        Clicked("tree_left");
        // The tree's stage is unchanged.
        Assert.Equal(1, Obj("tree_left").config.current_stage);
        Assert.Null(W(1).getTarget());
        Assert.True(Kit.Get<bool>(Obj("tree_left").GetComponentInChildren<HitImage>(), "isTempColor"));
    }

    [Fact]
    public void OrderWaitsUntilAWorkerIsFree()
    {
        Start();
        // The grow button comes first. As the pop-up test shows, it moves the trees on to their
        // "chop" stage.
        Press("grow_button");
        Clicked("workshop");
        Clicked("mine");
        Clicked("tree_right");
        // Both workers are out: the tree's order is marked and waits.
        Assert.Equal(1, Obj("tree_right").getVMarkerState());
        Assert.Same(Obj("workshop"), W(1).getTarget());
        Assert.Same(Obj("mine"), W(2).getTarget());
        // The workshop brings nothing home, so its worker goes straight on to the tree.
        RunUntil(() => Obj("workshop").config.current_stage == 2, 15);
        Host.Frame();
        Assert.Same(Obj("tree_right"), W(1).getTarget());
        // A negative current_stage is the finished state the upgrade test also reaches, with −1.
        RunUntil(() => Obj("tree_right").config.current_stage < 0, 15);
    }

    // The mine's first stage takes two workers side by side; both are ordered and paid.
    static CUniversalObject MineOrderedTwice()
    {
        CUniversalObject mine = Obj("mine");
        Stage dig = mine.config.getCurrentStage();
        // The digging stage is given a second worker entry, copied from the first.
        dig.Workers = new[] { dig.Workers[0], dig.Workers[0] };
        List<Vector3> offsets = Kit.Get<List<Vector3>>(mine, "Offsets");
        // The position offset and the V marker are doubled too, so the mine has one of each per
        // worker.
        offsets.Add(offsets[0]);
        Kit.Get<List<Renderer>>(mine, "V_Markers").Add(Kit.Obj("marker_V1", mine.transform).AddComponent<SpriteRenderer>());
        // Two clicks order both workers and pay twice, leaving 10 food.
        Clicked("mine");
        Clicked("mine");
        return mine;
    }

    [Fact]
    public void ScaredWorkerCancelsItsOwnOrder_TheOtherFinishes()
    {
        Start();
        CUniversalObject mine = MineOrderedTwice();
        Assert.Same(mine, W(2).getTarget());
        // After half a second both workers are on their way when the first one is scared.
        Host.Run(0.5f);
        W(1).ScareMe();
        Assert.Null(W(1).getTarget());
        Assert.True(W(1).isWorkerInPanic());
        // The animator's InHome state is the safe one that ends the panic.
        W(1).GetComponentInChildren<Animator>().Play("InHome", 0);
        Assert.False(W(1).isWorkerInPanic());
        Assert.Same(mine, W(2).getTarget());
        // Only the scared worker's payment comes back: 20 − 10 + 5 = 15.
        Assert.Equal(15, Stock(0));
        RunUntil(() => W(1).isInHome() && W(2).getTarget() == null, 15);
        // The stage still completes with the one worker who stayed, and it counts 10 gold.
        Assert.Equal(10, CLevelController.Instance.all_level_resource[R(3)]);
    }

    [Fact]
    public void CancellingEveryOrderOfAParallelStageRefundsEachClick()
    {
        Start();
        CUniversalObject mine = MineOrderedTwice();
        Assert.Equal(10, Stock(0));
        // Both of the mine's orders are cancelled with a refund, 5 food each, 10 → 20.
        CUnitController.Instance.removeWorkerTarget(mine, true);
        Assert.Equal(20, Stock(0));
        Assert.Null(W(1).getTarget());
        Assert.Null(W(2).getTarget());
    }

    [Fact]
    public void DangerOnTheFirstWaypointTurnsTheWorkerBack()
    {
        Start();
        Clicked("mine");
        // From home the worker first walks to waypoint 0.
        CWaypoins.Instance.getPoint(0).setDanger(true);
        Host.Frame();
        Assert.Null(W(1).getTarget());
        // The turned-back order is refunded in full.
        Assert.Equal(20, Stock(0));
    }

    [Fact]
    public void RandomWalkStepsToNeighbours_UntilTheWorkerIsSentHome()
    {
        Start();
        CWorker worker = W(1);
        // RandomMove is private, so the test calls it through reflection.
        typeof(CPeople).GetMethod("RandomMove", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(worker, null);
        for (int i = 0; i < 90; i++)
        {
            Host.Frame();
            Point last = CWaypoins.Instance.getPoint(worker.getLastRoadPoint());
            Point next = CWaypoins.Instance.getPoint(Kit.Get<int>(worker, "nextRoadPoint"));
            // Every frame the next road point is either the last one or one of its children, so
            // the walk never jumps across the graph.
            Assert.True(next == last || last.childs.Contains(next));
        }
        worker.goHome();
        // goHome ends the random walk, and the worker reaches home and stops within 15 s.
        RunUntil(() => worker.isInHome() && !worker.isMoving, 15);
    }

    [Fact]
    public void TimedStageRunsOnAnObjectWithoutAReachableMark()
    {
        // This test skips Start, so EnemyController stays active and CIncomeText.LastTime is not
        // reset.
        Host.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Build("level");
        // The reachable_mark child is detached before the first frame runs.
        Obj("well").transform.Find("reachable_mark").SetParent(null);
        Host.Frame();
        Host.Run(3.2f);
        // The timed stage still advances on the 3.2 s schedule and gives 5 water.
        Assert.Equal(2, Obj("well").config.current_stage);
        Assert.Equal(5, Stock(4));
    }

    [Fact]
    public void TimedStageAdvancesByItself_ClickStageOnItsClicker()
    {
        Start();
        CUniversalObject well = Obj("well");
        Host.Run(2.8f);
        // At 2.8 s the well is still in stage 1. At 3.2 s it is in stage 2, so its timer ends
        // between the two.
        Assert.Equal(1, well.config.current_stage);
        Host.Run(0.4f);
        Assert.Equal(2, well.config.current_stage);
        Assert.Equal(5, Stock(4));

        CUniversalObject chest = Obj("chest");
        Clicked("chest");
        Assert.Equal(1, chest.config.current_stage);
        // A click on the chest's Clicker child advances the stage, removes the clicker and gives 3
        // gold.
        Click(chest.GetComponentInChildren<Clicker>().transform.position);
        Assert.Equal(2, chest.config.current_stage);
        Assert.Null(chest.GetComponentInChildren<Clicker>());
        Assert.Equal(3, Stock(3));
    }

    [Fact]
    public void IncomePopupsQueueHalfSecondApart_GrowButtonGrowsInactiveTrees()
    {
        Start();
        CUniversalObject chest = Obj("chest");
        // The clicker is clicked directly, with no click on the chest first.
        Click(chest.GetComponentInChildren<Clicker>().transform.position);
        // The true argument also collects inactive pop-ups, and both are created at once.
        CIncomeText[] popups = CLevelController.Instance.incomeTextParent.GetComponentsInChildren<CIncomeText>(true);
        Assert.Equal(2, popups.Length);
        Host.Frame();
        // FindObjectsOfType finds only one after a frame, so the second pop-up is still waiting
        // and inactive.
        Assert.Single(Object.FindObjectsOfType<CIncomeText>());
        Host.Run(0.5f);
        // The second one shows 0.5 s later.
        Assert.Equal(2, Object.FindObjectsOfType<CIncomeText>().Length);
        Assert.Equal(new[] { "+3", "+2" }, Array.ConvertAll(popups, p => p.GetComponent<Text>().text));
        // The first pop-up appears at the chest's x position.
        Assert.Equal(chest.transform.position.x, popups[0].transform.position.x);
        Host.Run(2);
        // Both pop-ups have been removed 2 s later.
        Assert.Empty(Object.FindObjectsOfType<CIncomeText>());

        Press("grow_button");
        Assert.Equal("chop", Obj("tree_left").config.getCurrentStage().StageName);
        Assert.Equal("chop", Obj("tree_right").config.getCurrentStage().StageName);
        // The grow button moves only the trees. The mine stays in stage 1.
        Assert.Equal(1, Obj("mine").config.current_stage);
    }

    static void BuildWorkshop()
    {
        Start();
        Clicked("workshop");
        RunUntil(() => Obj("workshop").config.current_stage == 2, 15);
        // The extra 0.1 s gives the upgrade button time to appear after the build finishes.
        Host.Run(0.1f);
    }

    [Fact]
    public void UpgradePaysPriceAndAddsIncome()
    {
        BuildWorkshop();
        Button button = Obj("workshop").GetComponent<CObjectBuildLikeUpgrade>().UpgradeButton;
        Assert.True(button.gameObject.activeSelf);
        // The button is shown but off while there is no gold.
        Assert.False(button.interactable);
        CLevelController.Instance.AddResource(new ResourceList(new[] { 0, 0, 0, 7, 0 }));
        Host.Frame();
        Assert.True(button.interactable);
        Press("upgrade_button");
        // The upgrade costs 5 gold (7 → 2) and adds 5 cola of income. The building stays in stage
        // 2.
        Assert.Equal(2, Stock(3));
        Assert.Equal(5, Stock(1));
        Assert.Equal(2, Obj("workshop").config.current_stage);
        Host.Frame();
        // The 2 gold left does not cover another upgrade, so the button turns off again.
        Assert.False(button.interactable);
    }

    [Fact]
    public void Upgrade_StopsAtTheLevelsUpgradeCount()
    {
        BuildWorkshop();
        CObjectBuildLikeUpgrade building = Obj("workshop").GetComponent<CObjectBuildLikeUpgrade>();
        CLevelController.Instance.AddResource(new ResourceList(new[] { 0, 0, 0, 15, 0 }));
        building.Uprgade();
        building.Uprgade();
        building.Uprgade();
        // Only two of the three calls go through: 15 − 2 × 5 = 5 gold and 2 × 5 = 10 cola. The
        // third is refused once the stage turns −1, and the button is hidden.
        Assert.Equal(5, Stock(3));
        Assert.Equal(10, Stock(1));
        Assert.Equal(-1, Obj("workshop").config.current_stage);
        Assert.False(building.UpgradeButton.gameObject.activeSelf);
    }

    [Fact]
    public void IncomeBonus_FlatAndPercent_AppliedToThatResourceOnly()
    {
        Start();
        CLevelController level = CLevelController.Instance;
        level.addBonusIncomeResource(R(3), 5);
        level.addBonusIncomeResourcePercent(R(3), 20);
        ResourceList income = level.UseAllIncomeResourcesBonus(new ResourceList(new[] { 10, 0, 0, 10, 0 }));
        // The percent is taken from the base income and then the flat bonus is added: 10 + 2 + 5 =
        // 17. Adding the flat bonus first would give 18.
        Assert.Equal(17, income[R(3)]);
        Assert.Equal(10, income[R(0)]);
        // A resource with zero income gets no entry in the result.
        Assert.False(income.ContainsKey(R(2)));
        level.addBonusIncomeResource(R(3), -5);
        // Taking the flat 5 back off leaves only the 20 percent: 12.
        Assert.Equal(12, level.UseAllIncomeResourcesBonus(new ResourceList(new[] { 0, 0, 0, 10, 0 }))[R(3)]);
        // The worker's bag gets the bonus; the level's total counts the plain income.
        Clicked("mine");
        RunUntil(() => Stock(3) > 0, 25);
        Assert.Equal(12, Stock(3));
        Assert.Equal(10, level.all_level_resource[R(3)]);
    }

    [Fact]
    public void GraphFromGraf_NearestSplitLeafReachableRandomFree()
    {
        CWaypoins w = Graph();
        // Paths through 1 and through 2 are both two edges long, and the expected path goes
        // through 2.
        Assert.Equal(new List<int> { 0, 2, 3 }, w.getPath(0, 3));
        // (1.8, 0.3) is about 0.36 from point 3 at (2, 0), and about 0.85 from point 1 at (1, 0).
        Assert.Equal(3, w.getNearPoint(new Vector3(1.8f, 0.3f)));
        Point mid = w.SpleetEdges(w.getPoint(0), w.getPoint(1), new Vector3(0.5f, 0));
        // The new point takes the next free number, 5, and it sits between 0 and 1.
        Assert.Equal(5, mid.point_number);
        Assert.Equal(new List<int> { 0, 5, 1 }, w.getPath(0, 1));
        // For 2 and 1, which share no edge, the call gives point 2 back.
        Assert.Same(w.getPoint(2), w.SpleetEdges(w.getPoint(2), w.getPoint(1), Vector3.zero));
        Point leaf = w.AddLeaf(w.getPoint(3), new Vector3(3, 0));
        Assert.True(leaf.isListNode());
        // The leaf takes number 6 and hangs off point 3.
        Assert.Equal(new List<int> { 2, 3, 6 }, w.getPath(2, 6));

        // Danger points are reached but not passed.
        w.getPoint(3).setDanger(true);
        w.MarkAllReachablePointFrom(0);
        Assert.Equal(2, w.getPoint(3).search_type);
        // Point 6 lies beyond dangerous point 3 and is not reached. Point 4 has no edges at all.
        Assert.Equal(-1, w.getPoint(6).search_type);
        Assert.Equal(-1, w.getPoint(4).search_type);

        for (int i = 0; i < w.points.Count; i++)
            w.getPoint(i).setDanger(i != 2);
        for (int i = 0; i < 5; i++)
            Assert.Equal(2, w.getRandomFreePoint());
    }

    [Fact]
    public void Waypoints_PathAvoidsDanger_UnreachableGivesEmptyPath()
    {
        CWaypoins w = Graph();
        w.getPoint(2).setDanger(true);
        // With 2 dangerous, the path goes through 1 instead.
        Assert.Equal(new List<int> { 0, 1, 3 }, w.getPath(0, 3));
        // Point 4 has no edges, so no path reaches it.
        Assert.Empty(w.getPath(0, 4));
    }
}
