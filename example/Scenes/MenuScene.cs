/*
 * Sets up and inspects the main menu scene. FirstProfile makes sure a current profile name exists.
 * Build must run it first, because every profile-keyed read that follows is prefixed with that
 * name. Build then creates the scene's managers, the menu canvas, two hidden panels, a paging
 * gallery, a fading tip and an animated hero, and wires each button to one of these objects. Show
 * finds those objects again and prints their current state, so it expects Build to have run in the
 * same scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using game;

public static class MenuScene
{
    /// <summary>
    /// A first profile in its plainest form: its name, written only when no profile exists.
    /// </summary>
    public static void FirstProfile()
    {
        // An empty or absent "CurrentProfile" counts as no profile; any stored name, even a
        // different one, is left untouched.
        if (CProfileManager.isExist())
            return;
        PlayerPrefs.SetString("CurrentProfile", "Player");
        // Saved at once so the name is already on disk before any later profile read or write in
        // this session.
        PlayerPrefs.Save();
    }

    public static void Build()
    {
        // Runs before the managers are created, so that keys such as "level48_medal" resolve under
        // "Player." on a first launch rather than under a bare ".".
        FirstProfile();
        Host.BeginScene("menu");
        Kit.Obj("SceneManager").AddComponent<CSceneManager>();
        Kit.Obj("AwardLevels").AddComponent<CAwardLevelsHolder>();
        Kit.Obj("LevelsConfig").AddComponent<CLevelsConfig>();

        GameObject canvas = Kit.Obj("Canvas");
        canvas.AddComponent<Canvas>();
        CMainMenuScene menu = canvas.AddComponent<CMainMenuScene>();
        menu.playerName = Kit.Text("PlayerName", canvas.transform);
        // Each of the four main buttons calls a method on the CMainMenuScene added just above, so
        // the menu component must exist before any button is made.
        Kit.Button("Play", canvas.transform, menu.moveToMapSceneStandart);
        Kit.Button("Collector", canvas.transform, menu.moveToMapSceneCollection);
        Kit.Button("Cartoons", canvas.transform, menu.moveToAllCartoonScene);
        Kit.Button("Quit", canvas.transform, menu.quitGame);

        GameObject closed = Kit.Obj("collection_close_panel", canvas.transform);
        Kit.Text("Closed_text", closed.transform, "Collector mode opens with a medal on level 48.");
        Kit.Button("Ok", closed.transform, Panel.CloseCurentPanel);
        // The panel is built with its children and then deactivated, so it starts hidden until the
        // menu opens it; its Ok button closes it through Panel.CloseCurentPanel.
        closed.SetActive(false);
        // The Panel component is handed to the menu under the name "collection_close_panel".
        Kit.Set(menu, "collection_close_panel", closed.AddComponent<Panel>());

        GameObject mode = Kit.Obj("game_mode_panel", canvas.transform);
        Kit.Text("Mode_text", mode.transform, "Choose how to play.");
        GameObject buttons = Kit.Obj("Buttons", mode.transform);
        Kit.Button("Standard", buttons.transform);
        Kit.Button("Collector_mode", buttons.transform);
        Kit.Button("Close_button", mode.transform, Panel.CloseCurentPanel);
        mode.SetActive(false);
        Kit.Set(menu, "game_mode_panel", mode.AddComponent<Panel>());

        // A menu picture that pages through three images, and a tip that fades away.
        GameObject gallery = Kit.Obj("Gallery", canvas.transform);
        // The Image starts on gallery_0, which is also the first of the three sprites added to the
        // holder below.
        gallery.AddComponent<Image>().sprite = Sprite.Create("gallery_0");
        CImageHolder holder = gallery.AddComponent<CImageHolder>();
        for (int i = 0; i < 3; i++)
            holder.Sprites.Add(Sprite.Create("gallery_" + i));
        Kit.Button("Gallery_next", canvas.transform, holder.NextSpriteV);
        Kit.Button("Gallery_random", canvas.transform, holder.RandomSprite);
        Kit.Button("Gallery_play", canvas.transform, () => holder.autoUpdate(2f));
        GameObject tip = Kit.Obj("Tip", canvas.transform);
        CDisappear fade = tip.AddComponent<CDisappear>();
        fade.image = tip.AddComponent<Image>();
        // Alpha 0 keeps the tip invisible until its button calls Show.
        fade.image.color = new Color(1f, 1f, 1f, 0f);
        Kit.Button("Tip_button", canvas.transform, () => fade.Show(new Vector2(0f, 2f)));

        // The menu's walking character: walk picks a speed and the next idle, death swaps the avatar.
        GameObject hero = Kit.Obj("MenuHero", canvas.transform);
        Animator animator = hero.AddComponent<Animator>();
        // The avatar created here is saved as the walk avatar before the death avatar is made, so
        // ChangeAvatar holds both to swap between.
        animator.avatar = new Avatar { name = "walk_avatar" };
        ChangeAvatar death = ScriptableObject.CreateInstance<ChangeAvatar>();
        death.avatar_walk = animator.avatar;
        death.avatar_death = new Avatar { name = "death_avatar" };
        RandomNextAnimation next = ScriptableObject.CreateInstance<RandomNextAnimation>();
        // The idle state's RandomNextAnimation gets a two-entry probability list, 1 and 3.
        next.probabilities = new List<float> { 1f, 3f };
        // All three states go on layer 0, the same layer that Show reads with
        // GetCurrentAnimatorStateInfo(0).
        animator.AddState(0, "walk", 1f, ScriptableObject.CreateInstance<StartRandomSetting>());
        animator.AddState(0, "idle", 1f, next);
        animator.AddState(0, "death", 1f, death);
        Kit.Button("Hero_walk", canvas.transform, () => animator.Play("walk"));
        Kit.Button("Hero_idle", canvas.transform, () => animator.Play("idle"));
        Kit.Button("Hero_death", canvas.transform, () => animator.Play("death"));
        Host.EndScene();
    }

    public static void Show()
    {
        Panel panel = Panel.CurentPanel;
        Kit.Print("open panel", panel ? panel.name : "none");
        Kit.Print("first_play_press", CProfileManager.getCommonProperty("first_play_press"));
        // This is a per-profile property, stored under "Player.level48_medal" for the default
        // profile; first_play_press above is a common key with no prefix.
        Kit.Print("level48_medal", CProfileManager.getProperty("level48_medal"));
        Kit.Print("level", GameController.Current_level_number);
        Kit.Print("gold time", CLevelConfig.Gold_time);
        CImageHolder holder = Object.FindObjectOfType<CImageHolder>();
        if (holder)
            Kit.Print("gallery", Kit.Get<int>(holder, "curentIndex") + " " + holder.GetComponent<Image>().sprite.name);
        CDisappear fade = Object.FindObjectOfType<CDisappear>();
        if (fade)
            Kit.Print("tip alpha", Mathf.Clamp01(fade.image.color.a).ToString("0.00"));
        Animator animator = Object.FindObjectOfType<Animator>();
        if (animator)
        {
            AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
            // Any state that is neither walk nor idle is reported as "death", because only two
            // names are tested.
            string stateName = state.IsName("walk") ? "walk" : state.IsName("idle") ? "idle" : "death";
            Kit.Print("hero", stateName + " speed " + animator.GetFloat("speed").ToString("0.00")
                + " transitionIndex " + animator.GetInteger("transitionIndex")
                + " avatar " + (animator.avatar ? animator.avatar.name : "none"));
        }
    }
}
