/*
 * Adds the skill bar, the hero, a skeleton enemy with its base, and the result panel to the level
 * built by LevelScene.Build, and prints their state for show. BuildExtras runs at the end of
 * Build, so it relies on Root, Canvas, Config and the full Objects list already being set. The
 * static fields it fills are what ShowExtras reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using game;

/// <summary>
/// The level's extras: the skill bar, hero skills, awards, the hero, an enemy base and the result
/// panel, which opens when the right tree (the last object) is chopped.
/// </summary>
public static partial class LevelScene
{
    internal static CSkillController Skills;
    internal static CHero Hero;
    internal static CEnemyController Enemies;
    internal static CInGameAwards Awards;
    internal static CInGameHeroSkills HeroSkills;
    internal static CLevelResult Result;

    // By E_SKILL_TYPE value.
    static readonly string[] skillSprites = { "skill_speed", "skill_freeze", "skill_random_res", "skill_plus_res", "skill_more_res", "skill_add_worker" };
    /// <summary>
    /// SkillActiveTime values, in the same order as skillSprites.
    /// </summary>
    static readonly float[] skillTimes = { 10, 3, 3, 3, 10, 10 };

    static partial void BuildExtras()
    {
        // Five skill types go into the level config, each created with the value 5.
        foreach (E_SKILL_TYPE type in new[] { E_SKILL_TYPE.E_SKILL_FAST_SPEED, E_SKILL_TYPE.E_SKILL_FREEZE,
            E_SKILL_TYPE.E_SKILL_MORE_RES, E_SKILL_TYPE.E_SKILL_PLUS_WORKER, E_SKILL_TYPE.E_SKILL_PLUS_RES })
            Config.skills.Add(new CLevelConfig.Skill(type, 5));

        GameObject prefab = Kit.Button("skill_button", null).gameObject;
        foreach (string part in new[] { "SkillImage", "LightBG", "Star", "GoldRing" })
            Kit.Obj(part, prefab.transform).AddComponent<Image>();
        Kit.Obj("particle", prefab.transform).AddComponent<ParticleSystem>();
        Kit.Box(prefab, 1, 1);
        CSkillButton button = prefab.AddComponent<CSkillButton>();
        // The button template is passed to Host.Prefab, and skillButtonPrefrab keeps the
        // CSkillButton added here.
        Host.Prefab(prefab);
        GameObject bar = Kit.Obj("skills", Canvas, -6, -6);
        GameObject tip = Kit.Obj("tip", bar.transform, 0, 1);
        tip.AddComponent<Image>();
        CImageHolder tips = tip.AddComponent<CImageHolder>();
        Skills = bar.AddComponent<CSkillController>();
        Skills.skillButtonPrefrab = button;
        Skills.distance = 1.2f;
        Skills.activeSkillSprites = new List<Sprite>();
        Skills.inactiveSkillSprites = new List<Sprite>();
        // Each index adds an active sprite and a tip sprite, skill_tip0 to skill_tip5;
        // inactiveSkillSprites stays empty.
        for (int i = 0; i < skillSprites.Length; i++)
        {
            Skills.activeSkillSprites.Add(Sprite.Create(skillSprites[i]));
            tips.Sprites.Add(Sprite.Create("skill_tip" + i));
        }
        Skills.SkillActiveTime = new List<float>(skillTimes);

        GameObject extras = Kit.Obj("Extras", Root.transform);
        HeroSkills = extras.AddComponent<CInGameHeroSkills>();
        Awards = extras.AddComponent<CInGameAwards>();

        // The hero stays seen at home: it follows an enemy without addTarget, which shows workers.
        GameObject go = WorkerBody("hero");
        go.AddComponent<FightingWeapon>().attack_speed = 0.5f;
        // The hero uses the same body as the workers plus a FightingWeapon, and starts at (2, -4).
        Hero = go.AddComponent<CHero>();
        Hero.speed = 3;
        Hero.hero_type = E_PEOPLE_TYPE.E_HERO;
        Hero.invisible_wait_state = false;
        Hero.isInactiv = false;
        Hero.transform.position = new Vector3(2, -4);

        // The skeleton waits off the field until its base sends it along the road.
        GameObject skeleton = Kit.Obj("skeleton", null, 30, -30);
        skeleton.AddComponent<AudioSource>();
        GameObject image = Kit.Obj("image", skeleton.transform);
        image.AddComponent<SpriteRenderer>();
        Animator animator = image.AddComponent<Animator>();
        animator.AddState(0, "Move");
        animator.AddState(0, "Die");
        GameObject death = Kit.Obj("image_death", skeleton.transform);
        Kit.Obj("body", death.transform).AddComponent<SkinnedMeshRenderer>();
        death.SetActive(false);
        // The radar is round the feet; a click on the body above it reaches the skeleton.
        Kit.Obj("radar_zone", skeleton.transform).AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
        // The tip floats 2.4 above the origin and starts hidden.
        Kit.Obj("tip", skeleton.transform, 0, 2.4f).AddComponent<SpriteRenderer>().gameObject.SetActive(false);
        // The 1 by 2 box is shifted up by 1, so it spans y 0 to 2 above the skeleton's origin.
        Kit.Box(skeleton, 1, 2).offset = new Vector2(0, 1);
        EnemySkeleton enemy = skeleton.AddComponent<EnemySkeleton>();
        enemy.speed = 1.5f;
        enemy.max_HP = 3;
        // The skeleton is passed to Host.Prefab, and enemyPrefrab keeps the EnemySkeleton added
        // above.
        Host.Prefab(skeleton);

        GameObject enemiesGo = Kit.Obj("EnemyController", Root.transform);
        Graf path = enemiesGo.AddComponent<Graf>();
        path.graph_name = "skeleton_road";
        // The points run from x 4 to -4 along y 0, and the base names this path through path_name,
        // copied from graph_name.
        path.points.AddRange(new[] { new Vector3(4, 0), new Vector3(0, 0), new Vector3(-4, 0) });
        EnemyBase enemyBase = new EnemyBase();
        enemyBase.path_name = path.graph_name;
        enemyBase.enemyPrefrab = enemy;
        // RespawnObject, StartTimer and Timer are written by field name, and both timers start at
        // 8.
        Kit.Set(enemyBase, "RespawnObject", Kit.Obj("cave", Root.transform, 5.5f, -2));
        Kit.Set(enemyBase, "StartTimer", 8f);
        Kit.Set(enemyBase, "Timer", 8f);
        Enemies = enemiesGo.AddComponent<CEnemyController>();
        Enemies.enemies_base = new List<EnemyBase> { enemyBase };

        GameObject result = Kit.Obj("result", Canvas);
        Kit.Text("result_text", result.transform);
        Result = result.AddComponent<CLevelResult>();
        result.SetActive(false);
        // Objects[Count - 1] is the right tree, the last object Build adds, and its last stage is
        // chop. This holds only while BuildExtras runs after every Obj call.
        Stage last = Objects[Objects.Count - 1].config.arr_stage[Objects[Objects.Count - 1].config.arr_stage.Length - 1];
        // FindObjectOfType finds the CLevelTiming that Build put on the canvas.
        last.interaction.EndInteraction.AddListener(Object.FindObjectOfType<CLevelTiming>().StopTimer);
        last.interaction.EndInteraction.AddListener(Result.show);
    }

    static partial void ShowExtras()
    {
        foreach (CSkillButton b in Skills.GetComponentsInChildren<CSkillButton>())
        {
            // The shown price is the amount of the second base resource in the button's private
            // need_resource.
            ResourceList price = Kit.Get<ResourceList>(b, "need_resource");
            Kit.Print(b.name, "price " + price[ResourceList.BaseResources[1]] + (b.GetComponent<Button>().interactable ? ", ready" : "")
                + (b.isTimerActive ? ", active " + Kit.Get<float>(b, "work").ToString("0.0") : ""));
        }
        // Only the first worker's speed is printed.
        Kit.Print("worker speed", Workers[0].speed.ToString("0.0"));
        // States are tried in order: an enabled weapon means fighting, then home, then chasing
        // while target_enemy is set, and otherwise going home.
        Kit.Print("hero", BangScene.Pos(Hero.transform) + " " + (Hero.GetComponent<FightingWeapon>().enabled ? "fighting"
            : Hero.isInHome() ? "home" : Hero.GetComponent<FightingWeapon>().target_enemy ? "chasing" : "going home"));
        foreach (EnemyBase b in Enemies.enemies_base)
            foreach (CEnemy e in b.enemies)
            {
                // An enemy counts as shown only if it has at least one renderer and isVisible
                // returns true.
                bool seen = Kit.Get<List<Renderer>>(e, "AllRenderer").Count > 0 && e.isVisible();
                Kit.Print("enemy", BangScene.Pos(e.transform) + " HP " + Kit.Get<float>(e, "current_HP") + (seen ? ", shown" : ", hidden"));
            }
        List<string> counts = new List<string>();
        // Awards with a zero count are left out.
        foreach (KeyValuePair<string, int> a in Kit.Get<Dictionary<string, int>>(Awards, "level_awards"))
            if (a.Value != 0)
                counts.Add(a.Key + " " + a.Value);
        Kit.Print("awards", string.Join(", ", counts));
    }
}
