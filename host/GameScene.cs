/*
 * Builds the Game scene in code and supplies the parts the tutorial scene reuses. Build calls
 * Arena, sets the match mode from Mode and adds the LoadGame starter. Arena creates the camera,
 * the canvas with its UI, Global with the player, the managers and their prefabs, and four border
 * triggers. It returns Global so the caller can finish the scene. Prefab copies such as the
 * opponent car, trail points, items and effects go under the shared inactive holder from
 * Build.Prefabs. Every collider made here goes through Collider, so each one is a trigger with a
 * set tag and layer.
 */
using System.Collections.Generic;
using AI.FSM;
using Daldatix.PlayTheBall.Vibration;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Scene Game: the 140 x 100 arena with its borders, the player, the opponents' prefab, the managers
/// and the match UI. FirstGameScene builds on the same parts.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Read on each Build, so it must be set before the Game scene is built. Arena alone does not
    /// apply it.
    /// </summary>
    public static GAMEMODE Mode = GAMEMODE.NoLimit;

    // Layers of the code's masks: cars 8, parts 9, power-ups 10, borders 11, trails 12, items 13.
    const int CarLayer = 8, PartLayer = 9, BuffLayer = 10, BorderLayer = 11, PathLayer = 12, ItemLayer = 13;

    public static void Build()
    {
        Arena(false).GameModel = Mode;
        Child<LoadGame>(null, "LoadGame");
    }

    // Everything both match scenes hold; study marks the tutorial's opponents (BaseFSM.UseStu).
    public static Global Arena(bool study)
    {
        var cam = Child<Camera>(null, "Main Camera");
        cam.tag = "MainCamera";
        // Pitched 60 degrees down from a height of 35 at z 20, the view centre meets the ground
        // near z 20 + 35 / tan 60 ≈ 40, which is where the player starts.
        cam.transform.position = new Vector3(70, 35, 20);
        cam.transform.rotation = Quaternion.Euler(60, 0, 0);
        cam.gameObject.AddComponent<CameraController>();

        var canvas = Child<CanvasScaler>(null, "Canvas");
        // Child adds no RectTransform to a root object, so one is added here. The UI's children
        // then get RectTransforms because their parent is one. The size is 1080 by 1920.
        var canvasRect = canvas.gameObject.AddComponent<RectTransform>();
        canvasRect.sizeDelta = new Vector2(1080, 1920);
        UI(canvasRect);

        var global = Child<Global>(null, "Global");
        global.CanvasTrans = canvasRect;
        // The list starts empty and holds no cars yet.
        global.AllCarSt = new List<CharacterStatus>();
        // A null parent makes this the player car: it is placed in the scene and gets the input,
        // crash and init components.
        global.Player = Car(null, "Player", "Player", study);
        // Starts at x 70, the middle of the 0..140 width, and 40 along the 0..100 depth.
        global.Player.transform.position = new Vector3(70, 0, 40);

        var em = Child<EnemyManager>(null, "EnemyManager");
        em.PlayerTransForm = global.Player.transform;
        // Built under the inactive holder with the EnemyBody tag, so it gets the opponent's state
        // machine and stays switched off as a prefab.
        em.EnemyPrefab = Car(Prefabs(), "Enemy", "EnemyBody", study).gameObject;

        var im = Child<ItemManager>(null, "ItemManager");
        // Each item has a given length, a min and a max count, and a shake flag: item 0 gives 1
        // with 30..40, item 1 gives 2 with 15..20, and item 2 gives 5 with 5..8 and shakes.
        im.objects = new List<GameObject> { Item("Item0", 1, 30, 40, false), Item("Item1", 2, 15, 20, false), Item("Item2", 5, 5, 8, true) };
        im.PartPrefabs = Resource<Item>("Part", "Part", PartLayer, 0.5f).gameObject;
        im.RanDomPrefab = Resource<Buff>("RandomBuff", "Buff", BuffLayer, 1f).gameObject;
        im.Ground = Child<MeshRenderer>(im.transform, "Ground").gameObject;
        im.Ground.transform.position = new Vector3(70, 0, 50);
        // The drawing surface is a blank 256 x 256 texture.
        im.Ground.AddComponent<DrawPathManager>().myTexture = new Texture2D(256, 256);

        var rm = Child<ResourceManager>(null, "ResourceManager");
        // Twelve car models, indexed 0..11, which covers every model index the garage assigns.
        for (int i = 0; i < 12; i++) rm.CarModels.Add(CarModel(i));

        var fx = Child<EffectManager>(null, "EffectManager");
        // Each effect prefab is an empty object under the inactive holder.
        fx.CrashEffect = Child(Prefabs(), "CrashEffect");
        fx.DieEffect = Child(Prefabs(), "DieEffect");
        fx.BuffEffect = Child(Prefabs(), "BuffEffect");
        fx.PartEffect = Child(Prefabs(), "PartEffect");

        var am = Child<AudioManager>(null, "AudioManager");
        am.MusicPlayer = Child<AudioSource>(am.transform, "MusicPlayer");
        // Only the music source loops, while sound effects go through the second source.
        am.MusicPlayer.loop = true;
        am.SoundPlayer = Child<AudioSource>(am.transform, "SoundPlayer");
        am.BgmClip = Resources.Load<AudioClip>("Sound/bgm_game");
        am.DieClip = Resources.Load<AudioClip>("Sound/die");
        am.EatClip = Resources.Load<AudioClip>("Sound/eat");
        am.btnClick = Resources.Load<AudioClip>("Sound/click");

        Child<GameObjectPool>(null, "GameObjectPool");
        Child<AdvertManager>(null, "AdvertManager");
        Child<VibrationController>(null, "VibrationController");

        // The arena's four sides.
        var borders = Child(null, "Borders").transform;
        // Each row holds centre x, centre z, width along x and depth along z. The side walls are
        // 102 deep and the end walls 142 wide, so each reaches one unit past the 140 x 100 field
        // and the corners overlap.
        float[,] sides = { { 0, 50, 1, 102 }, { 140, 50, 1, 102 }, { 70, 0, 142, 1 }, { 70, 100, 142, 1 } };
        for (int i = 0; i < 4; i++)
        {
            var b = Collider<BoxCollider>(Child(borders, "Border" + i), "Border", BorderLayer);
            b.transform.position = new Vector3(sides[i, 0], 0, sides[i, 1]);
            // All walls are 4 high.
            b.size = new Vector3(sides[i, 2], 4, sides[i, 3]);
        }
        return global;
    }

    // The player (in the scene) or the opponents' prefab.
    static CharacterStatus Car(Transform parent, string name, string tag, bool study)
    {
        var st = Child<CharacterStatus>(parent, name);
        var go = st.gameObject;
        var t = st.transform;
        // The car body is a 1.2 x 1 x 2 trigger on layer 8, tagged Player or EnemyBody.
        Collider<BoxCollider>(go, tag, CarLayer).size = new Vector3(1.2f, 1, 2);
        var motor = go.AddComponent<CharacterMotor>();
        motor.RotationSpeed = 10;
        motor.CenterPoint = Child(t, "CenterPoint").transform;
        // The centre point sits one unit behind the car's origin.
        motor.CenterPoint.localPosition = new Vector3(0, 0, -1);
        // Own trail prefabs: a player's trail is tagged Player, an opponent's Enemy.
        var path = go.AddComponent<CharacterDrawPath>();
        // Any tag other than Player, including EnemyBody, yields the Enemy kind.
        string kind = tag == "Player" ? "Player" : "Enemy";
        // Two trail prefabs carry rocks and a third has none.
        path.PathPointPrefab = new[] { PathPoint(kind + "Point0", kind, true), PathPoint(kind + "Point1", kind, true) };
        path.PathPointNoRock = PathPoint(kind + "PointNoRock", kind, false);
        var buff = go.AddComponent<CharacterBuff>();
        buff.GoodeBuff = Child(t, "GoodeBuff");
        buff.InRebirth = Child(t, "InRebirth");
        // The rebirth marker starts off, while the other two buff children stay on.
        buff.InRebirth.SetActive(false);
        buff.RebirthGod = Child(t, "RebirthGod");
        Child<UIFollowObject>(t, "UIFollow").transform.localPosition = new Vector3(0, 2, 0);
        var eat = Child<EatCheck>(t, "EatCheck");
        eat.st = st;
        // The eat range is a trigger sphere with a radius of 3 on its own child, so it is larger
        // than the car body.
        eat.gameObject.AddComponent<SphereCollider>().radius = 3;
        eat.GetComponent<SphereCollider>().isTrigger = true;
        // The parent decides the role: the scene root means the player and the prefab holder means
        // an opponent.
        if (parent == null)
        {
            go.AddComponent<CharacterInputController>();
            go.AddComponent<PlayerCrash>();
            go.AddComponent<PlayerInit>();
        }
        else
        {
            go.AddComponent<BaseFSM>().UseStu = study;
            go.AddComponent<EnemyCrash>();
        }
        return st;
    }

    static GameObject PathPoint(string name, string tag, bool rocks)
    {
        var p = Child<PathPoint>(Prefabs(), name);
        // Trail points are 0.7 x 1 x 1 triggers on layer 12, tagged with the car kind.
        Collider<BoxCollider>(p.gameObject, tag, PathLayer).size = new Vector3(0.7f, 1, 1);
        Child<SpriteRenderer>(p.transform, "Road");
        // Only the rock-bearing kind gets the two rock children.
        if (rocks) p.rocks = new[] { Child(p.transform, "Rock0"), Child(p.transform, "Rock1") };
        return p.gameObject;
    }

    // A car model: the death clips send DieCompleted, then DieEnd.
    static GameObject CarModel(int index)
    {
        var m = Child<CharacterEvent>(Prefabs(), "CarModel" + index);
        var anim = m.gameObject.AddComponent<Animator>();
        foreach (var clip in new[] { "die1", "die2" })
        {
            // Both death clips get DieCompleted at 0.8 seconds and DieEnd at 1.2, so DieCompleted
            // always arrives first.
            StandInPlayer.AddClipEvent(anim, clip, 0.8f, "DieCompleted");
            StandInPlayer.AddClipEvent(anim, clip, 1.2f, "DieEnd");
        }
        Child<CharacterModel>(m.transform, "Model").gameObject.AddComponent<MeshRenderer>();
        return m.gameObject;
    }

    static GameObject Item(string name, int length, int min, int max, bool shake)
    {
        // Items are trigger spheres with a radius of 0.8 on layer 13.
        var item = Resource<Item>(name, "Item", ItemLayer, 0.8f);
        item.GivenLength = length;
        item.MinNum = min;
        item.MaxNum = max;
        item.ShowCrashEffect = shake;
        return item.gameObject;
    }

    static T Resource<T>(string name, string tag, int layer, float radius) where T : SceneResource
    {
        var r = Child<T>(Prefabs(), name);
        // The radius is the only thing that differs here from the shared collider setup.
        Collider<SphereCollider>(r.gameObject, tag, layer).radius = radius;
        return r;
    }

    static T Collider<T>(GameObject go, string tag, int layer) where T : Collider
    {
        // Tag and layer are set on the object itself, so they apply to its other components too.
        go.tag = tag;
        go.layer = layer;
        var c = go.AddComponent<T>();
        // No collider built here is solid, since every one is made a trigger.
        c.isTrigger = true;
        return c;
    }

    // The match UI on the canvas, with its pooled labels.
    static void UI(RectTransform canvas)
    {
        // The UIManager sits on the canvas object itself.
        var m = canvas.gameObject.AddComponent<UIManager>();
        var gi = Child<GameInfoManager>(canvas, "GameInfo");
        var t = gi.transform;
        gi.TimeLabel = Text(t, "TimeLabel");
        gi.restNum = Text(t, "restNum");
        gi.tips = Child(t, "tips");
        Text(gi.tips.transform, "tipsText", "按住屏幕开始游戏");
        // Off returns the same object, already switched off, so the kill banner starts hidden.
        gi.killTipsObj = Off(Image(t, "killTipsObj").gameObject);
        gi.killTips = Text(gi.killTipsObj.transform, "killTips");
        gi.riList = new List<RankItem>();
        // Four rank rows are made, all hidden until filled.
        for (int i = 0; i < 4; i++)
        {
            var r = Child<RankItem>(t, "RankItem" + i);
            r.whiteBg = Image(r.transform, "whiteBg").gameObject;
            r.rank = Text(r.transform, "rank");
            r.rankName = Text(r.transform, "rankName");
            gi.riList.Add(r);
            Off(r.gameObject);
        }
        m.GameInfo = gi;

        var s = Child<SettlementManager>(canvas, "Settlement");
        // The whole settlement panel starts off, and its win and lose panels are switched off as
        // well.
        Off(s.gameObject);
        s.win = Result(s, "win");
        s.lose = Result(s, "lose");
        s.loseStarList = new List<GameObject>();
        // Lose stars are named star1 to star5, in order.
        for (int i = 1; i <= 5; i++) s.loseStarList.Add(Image(s.lose.transform, "star" + i).gameObject);
        s.noNetTips = Child<NoNetTips>(s.transform, "NoNetTips");
        Off(s.noNetTips.gameObject);
        s.noNetTips.img = Image(s.noNetTips.transform, "img");
        s.noNetTips.txt = Text(s.noNetTips.transform, "txt", "网络连接失败，请检查网络");
        m.Settlement = s;

        // Returns the rebirth panel already switched off, with its text and two buttons added
        // beneath it.
        m.ReBirth = Off(Child(canvas, "ReBirth"));
        Text(m.ReBirth.transform, "Text", "是否复活？");
        m.ReBirthBtn = Button(m.ReBirth.transform, "ReBirthBtn", "复活");
        m.GiveUpBtn = Button(m.ReBirth.transform, "GiveUpBtn", "放弃");
        m.TimeExCutDown = Text(canvas, "TimeExCutDown");
        Off(m.TimeExCutDown.gameObject);

        // A plain holder for UI prefabs. The prefab root has no RectTransform, so one is added by
        // hand and the labels below it get theirs from Child.
        var p = Child(Prefabs(), "UI");
        p.AddComponent<RectTransform>();
        m.NameLabel = Child(p.transform, "NameLabel");
        Text(m.NameLabel.transform, "Text");
        m.EnemyPoint = Image(p.transform, "EnemyPoint").gameObject;
        m.TipsLabel = Child(p.transform, "TipsLabel");
        Text(Tips(m.TipsLabel), "Text");
        m.BuffTips = Child(p.transform, "BuffTips");
        Image(Tips(m.BuffTips), "Icon");
        var cut = Child<BuffCutDown>(p.transform, "BuffCutDown");
        cut.RemainImage = Image(cut.transform, "RemainImage");
        cut.IconImage = Image(cut.transform, "IconImage");
        m.BuffCutDownIcon = cut.gameObject;
    }

    // A result panel (win/lose): its texts by field name and the two buttons the code finds.
    static GameObject Result(SettlementManager s, string name)
    {
        // Each result panel carries an Animator and starts off.
        var p = Off(Child<Animator>(s.transform, name).gameObject);
        Text(p.transform, "title", name == "win" ? "胜利" : "失败");
        foreach (var f in new[] { "LenTxt", "RankTxt", "KillNumTxt", "GarageLevelTxt", "CoinNumTxt" })
            Set(s, name + f, Text(p.transform, name + f));
        Button(p.transform, "Button01", "领取");
        // The second button is made with an empty label.
        Button(p.transform, "Button02", "");
        return p;
    }

    // The animated part of a floating tip: its clip ends with TipsEvent.ShowEnd.
    static Transform Tips(GameObject label)
    {
        var e = Child<TipsEvent>(label.transform, "TipsEvent");
        StandInPlayer.AddClipEvent(e.gameObject.AddComponent<Animator>(), "", 1f, "ShowEnd");
        return e.transform;
    }
}
