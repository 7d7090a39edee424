/*
 * Builds level 3 from a road graph over ten points, three workers and six level objects with their
 * stages. It adds the info bubble, income pop-ups and a grow button, then hands over to
 * BuildExtras. Everything goes through two builders: Obj makes each object's body and adds it to
 * Objects in creation order, and Work appends a stage, so stage numbers follow call order. Show
 * prints the resource stock, each object's stage and marks, each worker's state and the bubble,
 * then calls ShowExtras.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using game;

// The level's internal fields are read by the tests too.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

/// <summary>
/// The level: waypoints, workers, level objects (resource and worker stage, timed stage, click
/// stage, upgrade building, two trees), the info bubble and the income pop-ups.
/// BuildExtras/ShowExtras (LevelScene.Extras.cs) add the level's other parts.
/// </summary>
public static partial class LevelScene
{
    public const int Level = 3;

    internal static GameObject Root;
    internal static Transform Canvas;
    internal static CLevelController Controller;
    internal static CUnitController Units;
    internal static CWaypoins Waypoints;
    internal static CLevelConfig Config;
    internal static List<CWorker> Workers;
    internal static List<CUniversalObject> Objects;

    // Waypoints: 0 by the workers' homes, 1..3 the main road, the others each by one object.
    static readonly Vector3[] points = {
        new Vector3(0, -3), new Vector3(0, 0), new Vector3(-4, 0), new Vector3(4, 0), new Vector3(-4, 3),
        new Vector3(4, 3), new Vector3(-7, 0), new Vector3(7, 0), new Vector3(0, 3), new Vector3(-4, -3) };
    /// <summary>
    /// Pairs of point indices make nine edges: 0-1, 1-2, 1-3, 2-4, 3-5, 2-6, 3-7, 1-8 and 2-9. The
    /// array length must stay even.
    /// </summary>
    static readonly int[] edges = { 0, 1, 1, 2, 1, 3, 2, 4, 3, 5, 2, 6, 3, 7, 1, 8, 2, 9 };

    static partial void BuildExtras();
    static partial void ShowExtras();

    static ResourceList Res(int food, int cola, int materials, int gold, int water)
    {
        // Food, cola, materials, gold and water are the order of the array passed to ResourceList,
        // so Res(20, 0, 10, 0, 0) is 20 food and 10 materials.
        return new ResourceList(new[] { food, cola, materials, gold, water });
    }

    public static void Build()
    {
        MenuScene.FirstProfile();
        GameController.Current_level_number = Level;
        Host.BeginScene("level");
        Root = Kit.Obj("Level");
        GameObject canvas = Kit.Obj("Canvas");
        canvas.AddComponent<Canvas>();
        Canvas = canvas.transform;

        Graf graf = Root.AddComponent<Graf>();
        graf.graph_name = "roads";
        foreach (Vector3 p in points)
        {
            graf.points.Add(p);
            // pointProperties gets one empty entry per point so that both lists stay the same
            // length.
            graf.pointProperties.Add("");
        }
        for (int i = 0; i < edges.Length; i += 2)
            graf.edges.Add(new Graf.Edge(edges[i], edges[i + 1]));
        Waypoints = Root.AddComponent<CWaypoins>();

        Config = Kit.Obj("LevelConfig", Root.transform).AddComponent<CLevelConfig>();
        Config.start_resorce = Res(20, 0, 10, 0, 0);
        Config.tools_upgrade_count = 2;
        Kit.Obj("LevelsConfig").AddComponent<CLevelsConfig>();
        GameObject timing = Kit.Obj("timing", Canvas);
        Kit.Text("level_time", timing.transform);
        timing.AddComponent<CLevelTiming>();

        // Workers first: their Start (home point) runs before the level starts.
        Workers = new List<CWorker> { Worker("worker1", -1, -4, false), Worker("worker2", 1, -4, false), Worker("magick_worker", 0, -4.5f, true) };

        Units = Kit.Obj("UnitController", Root.transform).AddComponent<CUnitController>();
        GameObject controller = Kit.Obj("LevelController", Root.transform);
        GameObject bubble = Kit.Obj("bubble", Canvas);
        CBubble b = controller.AddComponent<CBubble>();
        // The bubble's title, need and income texts are children of the bubble object on the
        // canvas, while CBubble sits on the controller object.
        b.bubble = bubble;
        b.title = Kit.Text("bubble_title", bubble.transform);
        b.need = Kit.Text("bubble_need", bubble.transform);
        b.income = Kit.Text("bubble_income", bubble.transform);
        Controller = controller.AddComponent<CLevelController>();
        GameObject income = Kit.Obj("income_text");
        Kit.Obj("icon", income.transform).AddComponent<Image>();
        income.AddComponent<Text>();
        // The pop-up template is a Text with an icon child and is passed to Host.Prefab;
        // incomeTextParent names the canvas.
        Controller.incomeTextPrefab = income.AddComponent<CIncomeText>();
        Host.Prefab(income);
        Controller.incomeTextParent = Canvas;

        Objects = new List<CUniversalObject>();

        CUniversalObject mine = Obj("mine", -4, 4);
        // Mine stage 0 is dig, 5 food for 10 gold, and stage 1 is dig_deep, 5 food and 10 water
        // for 20 gold; both play Dig with a time of 2.
        Work(mine, "dig", Res(5, 0, 0, 0, 0), Res(0, 0, 0, 10, 0), "Dig", 2);
        Work(mine, "dig_deep", Res(5, 0, 0, 0, 10), Res(0, 0, 0, 20, 0), "Dig", 2);

        // The well fills by itself, then a worker draws water.
        CUniversalObject well = Obj("well", 4, 4);
        Stage fill = Work(well, "fill", Res(0, 0, 0, 0, 0), Res(0, 0, 0, 0, 5), "", 3);
        // fill needs nothing and has no animation. Its one worker slot is E_TIME, and its end
        // calls AddAllIncom on the well, whose stage yields 5 water.
        fill.Workers[0].workerType = E_PEOPLE_TYPE.E_TIME;
        fill.interaction.EndInteraction.AddListener(well.AddAllIncom);
        Work(well, "draw", Res(3, 0, 0, 0, 0), Res(0, 0, 0, 0, 10), "Draw", 1.5f);

        // The chest waits for a click on its clicker, then a worker carries the rest.
        CUniversalObject chest = Obj("chest", -4, -4.2f);
        // This stage has a WorkTime of -1 and an E_CLICK worker slot, and isPapallelWorks is
        // turned off for it alone.
        Stage locked = Work(chest, "locked", Res(0, 0, 0, 0, 0), Res(0, 0, 0, 3, 2), "", -1);
        locked.Workers[0].workerType = E_PEOPLE_TYPE.E_CLICK;
        locked.isPapallelWorks = false;
        locked.interaction.EndInteraction.AddListener(chest.AddAllIncom);
        Work(chest, "open", Res(0, 0, 0, 0, 0), Res(0, 0, 0, 5, 0), "Open", 1);
        GameObject clicker = Kit.Obj("clicker", chest.transform, 1.3f, 0);
        clicker.AddComponent<SpriteRenderer>();
        Kit.Box(clicker, 0.8f, 0.8f);
        clicker.AddComponent<Clicker>();
        // The clicker sits 1.3 to the right of the chest with a 0.8 box and starts inactive.
        clicker.SetActive(false);

        // Built by a worker, then upgraded from its button up to the level's tools upgrade count.
        CUniversalObject workshop = Obj("workshop", 0, 4.2f);
        Work(workshop, "build", Res(0, 0, 5, 0, 0), Res(0, 0, 0, 0, 0), "Build", 2);
        Stage upgrade = Work(workshop, "upgrade", Res(0, 0, 0, 5, 0), Res(0, 5, 0, 0, 0), "", 0);
        // An empty Workers array replaces the one slot Work adds, so upgrade lists no worker; it
        // costs 5 gold and yields 5 cola.
        upgrade.Workers = new StageNeedWorker[0];
        CObjectBuildLikeUpgrade building = workshop.gameObject.AddComponent<CObjectBuildLikeUpgrade>();
        building.upgradeType = E_UPGRADE_TYPE.E_TOOLS_UPGRADE;
        GameObject workshopCanvas = Kit.Obj("Canvas", workshop.transform, 0, 1.2f);
        workshopCanvas.AddComponent<Canvas>();
        // The button sits on a canvas 1.2 above the workshop.
        building.UpgradeButton = Kit.Button("upgrade_button", workshopCanvas.transform, building.Uprgade);

        GameObject needMagic = Kit.Obj("need_magic", Root.transform);
        // need_magic starts inactive and is shared by both trees as the NeedShow of their inactive
        // stage.
        needMagic.SetActive(false);
        foreach (float x in new[] { -8f, 8f })
        {
            // x -8 makes the left tree and x 8 the right one, so the right tree is added to
            // Objects last.
            CUniversalObject tree = Obj(x < 0 ? "tree_left" : "tree_right", x, 0.8f);
            // Both trees get tree as Name and NameTitle, while their GameObjects keep tree_left
            // and tree_right, which Show prints.
            tree.Name = "tree";
            tree.NameTitle = "tree";
            Stage inactive = Work(tree, "inactive", Res(0, 0, 0, 0, 0), Res(0, 0, 0, 0, 0), "", 0);
            inactive.Workers = new StageNeedWorker[0];
            inactive.Need.NeedShow = needMagic;
            // Growing goes on to the chop stage.
            tree.config.DefaultInteraction.AddListener(() => tree.NextStage = 2);
            // chop is stage 1; it needs nothing and yields 5 materials.
            Work(tree, "chop", Res(0, 0, 0, 0, 0), Res(0, 0, 5, 0, 0), "Chop", 1.5f);
        }
        GrowUpTree grow = Kit.Button("grow_button", Canvas).gameObject.AddComponent<GrowUpTree>();
        grow.GetComponent<Button>().onClick.AddListener(grow.grow);

        // BuildExtras runs last because it reads Objects and the CLevelTiming created above.
        BuildExtras();
        Host.EndScene();
    }

    // What CWorker (and CHero) expect to find: the animated image, carpet, tools and timing slider.
    internal static GameObject WorkerBody(string name)
    {
        GameObject go = Kit.Obj(name, Root.transform);
        GameObject image = Kit.Obj("image", go.transform);
        image.AddComponent<SpriteRenderer>();
        Animator animator = image.AddComponent<Animator>();
        // With no transitions, layer 0 stays off InHome, the safe state that ends a worker's panic.
        animator.AddState(0, "GoBack");
        animator.AddState(0, "InHome");
        animator.AddState(1, "InHome");
        animator.AddState(1, "GoBack");
        animator.AddState(2, "Idle");
        // Layer 2 gets a state for each Animation name the stages in Build use: Dig, Draw, Open,
        // Build and Chop. Stages with an empty Animation have no matching state.
        foreach (string work in new[] { "Dig", "Draw", "Open", "Build", "Chop" })
            animator.AddState(2, work, 0.5f);
        // The carpet starts hidden, tools holds a ToolsActivator with a hammer sprite under it,
        // and timing is a slider 1 above the body.
        Kit.Obj("carpet", image.transform).AddComponent<SpriteRenderer>().gameObject.SetActive(false);
        Kit.Obj("hammer", Kit.Obj("tools", image.transform).AddComponent<ToolsActivator>().transform).AddComponent<SpriteRenderer>();
        Kit.Obj("timing", go.transform, 0, 1).AddComponent<Slider>();
        return go;
    }

    static CWorker Worker(string name, float x, float y, bool magick)
    {
        CWorker worker = WorkerBody(name).AddComponent<CWorker>();
        worker.speed = 3;
        worker.idle_after_work_time = 0.5f;
        worker.hero_type = E_PEOPLE_TYPE.E_WORKER;
        // magick sets both flags, and only magick_worker is built with it. The workers start at
        // (-1, -4), (1, -4) and (0, -4.5).
        worker.invisible_wait_state = magick;
        worker.isInactiv = magick;
        worker.transform.position = new Vector3(x, y);
        return worker;
    }

    static CUniversalObject Obj(string name, float x, float y)
    {
        GameObject go = Kit.Obj(name, Root.transform, x, y);
        // Every object gets a 1.6 box and an image with HitImage, which Show reads for flashes. It
        // also gets a reachable_mark whose second child, enough, Show checks, so short must stay
        // before enough.
        Kit.Box(go, 1.6f, 1.6f);
        Kit.Obj("image", go.transform).AddComponent<SpriteRenderer>().gameObject.AddComponent<HitImage>();
        GameObject mark = Kit.Obj("reachable_mark", go.transform, 0, 1);
        Kit.Obj("short", mark.transform).AddComponent<SpriteRenderer>();
        Kit.Obj("enough", mark.transform).AddComponent<SpriteRenderer>();
        // marker_V starts with its renderer disabled, and offset is an empty child at (0.8, -0.8).
        Kit.Obj("marker_V", go.transform, 0.5f, 1).AddComponent<SpriteRenderer>().enabled = false;
        Kit.Obj("offset", go.transform, 0.8f, -0.8f);
        CUniversalObject obj = go.AddComponent<CUniversalObject>();
        obj.Name = name;
        obj.NameTitle = name;
        obj.config = new CObjectConfig();
        obj.config.DefaultInteraction = new UnityEvent();
        // An empty stage array lets Work append from the start, and Objects receives each object
        // in creation order.
        obj.config.arr_stage = new Stage[0];
        Objects.Add(obj);
        return obj;
    }

    static Stage Work(CUniversalObject obj, string name, ResourceList need, ResourceList income, string animation, float time)
    {
        Stage stage = new Stage();
        stage.StageName = name;
        stage.Need = new StageNeed();
        stage.Need.Resources = need;
        stage.Incom = new StageIncom();
        stage.Incom.Resources = income;
        // Every stage starts with one default worker slot; callers that need none replace the
        // array.
        stage.Workers = new[] { new StageNeedWorker() };
        stage.Workers[0].Animation = animation;
        stage.WorkTime = time;
        stage.interaction = new Interaction();
        // The array is copied into a list and back, so each call appends and the stage's index
        // equals the number of earlier Work calls for that object.
        List<Stage> stages = new List<Stage>(obj.config.arr_stage);
        stages.Add(stage);
        obj.config.arr_stage = stages.ToArray();
        return stage;
    }

    static string Stock(ResourceList res)
    {
        List<string> parts = new List<string>();
        // One pair per base resource, named by its sprite, in BaseResources order.
        foreach (Sprite s in ResourceList.BaseResources)
            parts.Add(s.name + " " + res[s]);
        return string.Join(", ", parts);
    }

    public static void Show()
    {
        Kit.Print("stock", Stock(Kit.Get<ResourceList>(Controller, "resources")));
        Kit.Print("gathered", Stock(Controller.all_level_resource));
        foreach (CUniversalObject obj in Objects)
        {
            Stage stage = obj.config.getCurrentStage();
            Transform mark = obj.transform.Find("reachable_mark");
            // A current_stage below 0 prints as finished; otherwise the line shows the stage
            // number and name, for example stage 1 dig_deep.
            string line = obj.config.current_stage < 0 ? "finished" : "stage " + obj.config.current_stage + " " + stage.StageName;
            // The mark is reported only while active and at x below 100; GetChild(1) is the enough
            // sprite.
            if (mark.gameObject.activeSelf && mark.position.x < 100)
                line += ", mark " + (mark.GetChild(1).gameObject.activeSelf ? "enough" : "short");
            if (obj.getVMarkerState() > 0)
                line += ", ordered " + obj.getVMarkerState();
            if (obj.GetComponentInChildren<Clicker>() != null)
                line += ", clicker waits";
            if (Kit.Get<bool>(obj.GetComponentInChildren<HitImage>(), "isTempColor"))
                line += ", flash";
            Kit.Print(obj.name, line);
        }
        foreach (CWorker w in Workers)
        {
            // Checks run in order: inactive, then a target (walking or working, by isMoving), then
            // home, going home and idle.
            string state = w.isInactiv ? "inactive" : w.getTarget() != null ? (w.isMoving ? "walking to " : "working at ") + w.getTarget().name
                : w.isInHome() ? "home" : w.isMoving ? "going home" : "idle";
            // A non-null private bag is shown as bag.
            Kit.Print(w.name, BangScene.Pos(w.transform) + " " + state + (Kit.Get<ResourceList>(w, "bag") != null ? ", bag" : ""));
        }
        Kit.Print("bubble", Controller.Bubble.bubble.activeSelf ? "shown" : "hidden");
        ShowExtras();
    }
}
