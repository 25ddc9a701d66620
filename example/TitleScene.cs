// Scene 0, "titleScreen", built as the scene file would have held it. World units are the
// screen's pixels (480 x 854); the 2D camera's origin is the screen's bottom-left corner, at (0, 0).
using UnityEngine;

public static class TitleScene
{
    public static void Build()
    {
        // The camera: every title sound goes through its one AudioSource.
        GameObject camGo = SceneKit.Make("Main Camera", 0, 0, null, "MainCamera");
        Camera cam = SceneKit.Add<Camera>(camGo);
        AudioSource music = SceneKit.Add<AudioSource>(camGo);
        music.clip = SceneKit.Clip("titleMusic");
        music.loop = true;

        // The menu (tag titleScreen: taps on). Its title, buttons and score table move with it.
        GameObject menuGo = SceneKit.Make("MainMenu", 240, 427, null, "titleScreen");
        MainMenuAI menu = SceneKit.Add<MainMenuAI>(menuGo);
        Transform m = menuGo.transform;
        menu._cam = cam;
        menu.titleMusic = music.clip;
        menu._title = SceneKit.Sprite("title", 400, 300, m).gameObject;
        menu._top = SceneKit.Sprite("top", 0, 390, m);
        menu._bottom = SceneKit.Sprite("bottom", 0, -390, m);
        // A start button and backdrop that only MainMenuAI.show_me (not called on the title) turns on.
        menu._bg = SceneKit.Sprite("bg", 0, 0, m);
        menu._bg.gameObject.active = false;
        menu._startButton = SceneKit.Sprite("startButton", 0, -40, m);
        menu._startButton.gameObject.active = false;
        foreach (string name in new[] { "play", "options", "quit" })
            SceneKit.Add<tk2dSprite>(SceneKit.Button(name, 0, name == "play" ? -40 : name == "options" ? -140 : -240, 220, 80, m).gameObject);

        // The top-five table waits off to the right until the title birds have passed.
        GameObject highFive = SceneKit.Make("highFive", 1200, 120, m);
        menu._highFive = highFive;
        for (int i = 1; i <= 5; i++)
        {
            float y = 150 - 50 * i;
            tk2dTextMesh initials = SceneKit.Text("initials" + i, -150, y, highFive.transform);
            tk2dTextMesh score = SceneKit.Text("score" + i, 20, y, highFive.transform);
            tk2dSprite badge = SceneKit.Sprite("badge" + i, 170, y, highFive.transform);
            typeof(MainMenuAI).GetField("_intitials" + i).SetValue(menu, initials);
            typeof(MainMenuAI).GetField("_score" + i).SetValue(menu, score);
            typeof(MainMenuAI).GetField("_badge" + i).SetValue(menu, badge);
        }

        // The sun rises behind the title.
        GameObject sunGo = SceneKit.Make("sun", 380, 700);
        SunAI sun = SceneKit.Add<SunAI>(sunGo);
        sun._sprite = SceneKit.Add<tk2dSprite>(sunGo);
        sun._rays = SceneKit.Make("rays", 0, 0, sunGo.transform);
        for (int i = 0; i < 4; i++) SceneKit.Sprite("ray" + i, 0, 0, sun._rays.transform);
        menu._sun = sunGo;

        // Eight copies of this cloud drift right across the sky (MainMenuAI.make_title_clouds).
        GameObject cloud = SceneKit.Prefab("cloud");
        SceneKit.Add<FinalScoreCloudAI>(cloud).sprite = SceneKit.Add<tk2dSprite>(cloud);
        menu._cloud = cloud;

        // The cloud curtains close over the screen before the game scene loads.
        Transform curtains = SceneKit.Make("cloudCurtains", 240, 427).transform;
        menu.cloudCurtainTop = SceneKit.Sprite("cloudCurtainTop", -800, 300, curtains).gameObject;
        menu.cloudCurtainMid = SceneKit.Sprite("cloudCurtainMid", 800, 0, curtains).gameObject;
        menu.cloudCurtainBot = SceneKit.Sprite("cloudCurtainBot", -800, -300, curtains).gameObject;

        // The loading bird shows behind the closed curtains; the game scene's PlayerAI finds it
        // by name and sends it away.
        GameObject loadingBird = SceneKit.Make("loading_bird", 240, -200);
        SceneKit.Add<LoadingBirdAI>(loadingBird);
        SceneKit.Add<tk2dAnimatedSprite>(loadingBird);
        menu._loadingBird = loadingBird;

        menu._admob = SceneKit.Add<AdMobPlugin>(SceneKit.Make("AdMob", 240, 30));

        BuildBirdMenu(menu);
        BuildOptions(menu, cam);

        // memoryText is a debug readout ("sysmem: ...") the script shows only when it is wired.
        SceneKit.FillBlanks(menuGo, "memoryText");
    }

    // The letter birds: a bird menu that slides in and bobs, making one bird per letter of the title.
    static void BuildBirdMenu(MainMenuAI menu)
    {
        GameObject group = SceneKit.Make("birdMenuGroup", 240, 427);
        GameObject birdMenuGo = SceneKit.Make("birdMenu", 480, 0, group.transform);
        BirdMenuAI birdMenu = SceneKit.Add<BirdMenuAI>(birdMenuGo);
        birdMenu._birdGroup = group;

        GameObject bird = SceneKit.Prefab("titleBird");
        TitleBirdAI ai = SceneKit.Add<TitleBirdAI>(bird);
        GameObject body = SceneKit.Make("birdGroup", 0, 0, bird.transform);
        ai._birdGroup = body;
        ai.anim_blue = SceneKit.Add<tk2dAnimatedSprite>(SceneKit.Make("anim_blue", 0, 0, body.transform));
        ai.anim_red = SceneKit.Add<tk2dAnimatedSprite>(SceneKit.Make("anim_red", 0, 0, body.transform));
        ai.anim_yellow = SceneKit.Add<tk2dAnimatedSprite>(SceneKit.Make("anim_yellow", 0, 0, body.transform));
        ai._letter = SceneKit.Sprite("letter", 0, -30, bird.transform);
        birdMenu._titleBird = bird;

        menu._birdMenuGroup = group;
        menu._birdMenu = birdMenuGo;
    }

    // The difficulty panel: parked off screen until "options" is tapped.
    static void BuildOptions(MainMenuAI menu, Camera cam)
    {
        GameObject panel = SceneKit.Make("optionsTitle", -4000, 0);
        OptionsMenuTitleAI options = SceneKit.Add<OptionsMenuTitleAI>(panel);
        Transform p = panel.transform;
        options._cam = cam;
        options._mainMenu = menu.gameObject;
        options._bg = SceneKit.Sprite("optionsBg", 240, 427, p).gameObject;
        options._easy = SceneKit.Button("easy_hit", 240, 620, 260, 80, p).gameObject;
        options._novice = SceneKit.Button("novice_hit", 240, 500, 260, 80, p).gameObject;
        options._hard = SceneKit.Button("hard_hit", 240, 380, 260, 80, p).gameObject;
        options._done = SceneKit.Button("DONE", 240, 120, 200, 80, p).gameObject;
        foreach (GameObject b in new[] { options._easy, options._novice, options._hard, options._done })
            SceneKit.Add<tk2dSprite>(b);
        options._easyOn = SceneKit.Sprite("easyOn", 90, 620, p).gameObject;
        options._easyOff = SceneKit.Sprite("easyOff", 90, 620, p).gameObject;
        options._noviceOn = SceneKit.Sprite("noviceOn", 90, 500, p).gameObject;
        options._noviceOff = SceneKit.Sprite("noviceOff", 90, 500, p).gameObject;
        options._hardOn = SceneKit.Sprite("hardOn", 90, 380, p).gameObject;
        options._hardOff = SceneKit.Sprite("hardOff", 90, 380, p).gameObject;
        SceneKit.FillBlanks(panel);
        menu._optionsTitle = panel;
    }
}
