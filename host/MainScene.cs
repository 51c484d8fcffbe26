/*
 * Builds the Main scene in code: camera, event system, the always-present managers, and a canvas
 * whose panels each come from their own method and are wired into MyGameManager. The platform
 * object holds the garage's 42 car prefabs under the inactive holder, and the Garage builder
 * reuses that platform. The main menu starts visible, while every other panel starts switched off.
 * Private fields are filled through Build.Set by name, so a renamed field in a manager makes the
 * build throw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Scene Main: the menu, sign-in, garage, map picker, settings and pop-ups, with the garage's 42
/// car prefabs (pool index = car level).
/// </summary>
public static class MainScene
{
    // Car models of the garage levels 0..39 (level i: model [i % 10], skin i / 10); 40 and 41 are
    // the special cars 2 and 5. Level 0 is the default car 1, skin 0.
    public static readonly int[] CarModels = { 1, 0, 3, 4, 6, 7, 8, 9, 10, 11 };

    public static void Build()
    {
        Child<Camera>(null, "Main Camera").gameObject.tag = "MainCamera";
        Child<EventSystem>(null, "EventSystem");
        Child<SoundManager>(null, "SoundManager");
        Child<AdvertManager>(null, "AdvertManager");
        Child<AdCall>(null, "AdCall");
        var gm = Child<MyGameManager>(null, "MyGameManager");
        gm.playerRoot = Child(null, "playerRoot").transform;
        var canvas = Child<CanvasScaler>(null, "Canvas");
        canvas.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        // Private field filled by name through reflection.
        Set(gm, "_canvScale", canvas);
        var ui = canvas.transform;

        var pm = Child<PlatformManager>(null, "BgModel");
        gm.pMgr = pm;
        pm.platform = Child(pm.transform, "platform").transform;
        pm.carRoot = Child(pm.platform, "carRoot").transform;
        pm.plateNumber = Child<MeshRenderer>(pm.platform, "plateNumber");
        pm.effectGo = Off(Child(pm.transform, "effectGo"));
        pm.carList = new List<Car>();
        pm.carPrefabList = new List<Car>();
        // Prefabs go to the inactive holder, and their list index equals their level.
        for (int i = 0; i < 42; i++)
        {
            var car = Child<Car>(Prefabs(), "Car" + i);
            car.level = i;
            // Level 23 gives model CarModels[3] = 4 with skin 23 / 10 = 2. Levels 40 and 41 give
            // models 2 and 5, both with skin 0.
            car.carIndex = i < 40 ? CarModels[i % 10] : i == 40 ? 2 : 5;
            car.skinIndex = i < 40 ? i / 10 : 0;
            car.anim = car.gameObject.AddComponent<Animator>();
            pm.carPrefabList.Add(car);
        }

        // Order matters only for Garage, which needs the platform and canvas built above.
        gm.mainMgr = MainMenu(ui);
        gm.dlMgr = DailyLogin(ui);
        gm.gMgr = Garage(ui, pm, canvas);
        gm.lMgr = LevelChoose(ui);
        gm.sMgr = Setting(ui);
        gm.tpMgr = TipsPage(ui);

        var mp = Off(Child<MatchPageManager>(ui, "MatchPage"));
        mp.tipsText = Text(mp.transform, "tipsText");
        mp.dotText = Text(mp.transform, "dotText");
        mp.fillBar = Image(mp.transform, "fillBar");
        gm.mpMgr = mp;

        var nn = Off(Child<NoNetTips>(ui, "NoNetTips"));
        nn.img = Image(nn.transform, "img");
        nn.txt = Text(nn.transform, "txt", "网络连接失败，请检查网络");
        gm.noNetTips = nn;
        // The platform is hidden after Garage has taken its reference. The garage camera, placed
        // under it, is hidden with it.
        Off(pm.gameObject);
    }

    static MainManager MainMenu(Transform ui)
    {
        var m = Child<MainManager>(ui, "MainMenu");
        var t = m.transform;
        m.Bg = Child<RawImage>(t, "Bg");
        m.coinTxt = Text(t, "coinTxt");
        m.starTxt = Text(t, "starTxt");
        m.maxLengthTxt = Text(t, "maxLengthTxt");
        m.userNameInput = Child<InputField>(t, "userNameInput");
        m.dailyLoginBtn = Button(t, "dailyLoginBtn", "签到");
        m.garageBtn = Button(t, "garageBtn", "车库");
        m.levelChooseBtn = Button(t, "levelChooseBtn", "地图");
        m.settingBtn = Button(t, "settingBtn", "设置");
        // The start button is kept as its Transform, not as a Button.
        m.startBtn = Button(t, "startBtn", "开始游戏").transform;
        m.guide = Image(t, "guide").gameObject;
        m.notGuideThing = Image(t, "notGuideThing").gameObject;
        return m;
    }

    static DailyLoginManager DailyLogin(Transform ui)
    {
        // The generic Off returns the component itself, so the panel is both built and hidden in
        // one step.
        var d = Off(Child<DailyLoginManager>(ui, "DailyLogin"));
        d.closeBtn = Button(d.transform, "closeBtn");
        d.frame = Child(d.transform, "frame").transform;
        // Art returns whatever Resources finds under UI/, which is null for a missing sprite.
        d.top_1 = Art("top_1"); d.top_2 = Art("top_2"); d.top_3 = Art("top_3");
        d.middle_1 = Art("middle_1"); d.middle_2 = Art("middle_2"); d.middle_3 = Art("middle_3");
        d.bottom_1 = Art("bottom_1"); d.bottom_2 = Art("bottom_2"); d.bottom_3 = Art("bottom_3");
        d.lpiList = new List<LoginPrizeItem>();
        // Seven entries with index 0..6, each labelled with its day number i + 1.
        for (int i = 0; i < 7; i++)
        {
            var p = Child<LoginPrizeItem>(d.frame, "Day" + (i + 1));
            p.index = i;
            p.topImg = Image(p.transform, "top");
            p.middleImg = Image(p.transform, "middle");
            p.bottomImg = Image(p.transform, "bottom");
            // The clickable part is the bottom image, and its text sits under that button.
            p.botBtn = p.bottomImg.gameObject.AddComponent<Button>();
            p.bottomText = Text(p.botBtn.transform, "Text");
            Text(p.transform, "dayText", "第" + (i + 1) + "天");
            // Days 3 and 7 give a car; the others coins, with the glow and the prize picture.
            if (i != 2 && i != 6)
            {
                Child(p.transform, "vfx_ui_qiandao");
                Image(p.transform, "Prize");
            }
            d.lpiList.Add(p);
        }
        // The effect and the coin pop-up start off. The pop-up's confirm button sits inside it.
        d.effect = Off(Child(d.frame, "effect"));
        d.getCoinTips = Off(Child(d.transform, "getCoinTips"));
        Text(d.getCoinTips.transform, "coinText");
        d.tipsConfirmBtn = Button(d.getCoinTips.transform, "tipsConfirmBtn", "确定");
        return d;
    }

    static GarageManager Garage(Transform ui, PlatformManager pm, CanvasScaler canvas)
    {
        var g = Off(Child<GarageManager>(ui, "Garage"));
        g.BgModel = pm.gameObject;
        g.cam = Child<Camera>(pm.transform, "cam");
        g.closeBtn = Button(g.transform, "closeBtn");
        var f = Child(g.transform, "frame").transform;
        g.levelInfoTxt = Text(f, "levelInfoTxt");
        g.coinTxt = Text(f, "coinTxt");
        g.curProfitTxt = Text(f, "curProfitTxt");
        // Starts invisible through Clear.
        g.getPrizeTxt = Clear(Text(f, "getPrizeTxt"));
        g.speedUpBtn = Button(f, "speedUpBtn", "可加速").transform;
        // The speed-up fill starts empty.
        Image(g.speedUpBtn, "fill").fillAmount = 0;
        g.effect = Off(Child(f, "effect"));
        g.buyTips = Off(Text(f, "buyTips"));
        g.chooseBtns = Off(Child(f, "chooseBtns"));
        Button(g.chooseBtns.transform, "UseBtn", "立即使用");
        Button(g.chooseBtns.transform, "exitBtn", "退出");
        // A two-sprite list goes into a private field by name.
        Set(g, "skinBtnSprs", new List<Sprite> { Art("btn_use"), Art("btn_using") });
        Set(g, "canvasTrans", canvas.transform);
        // Debug buttons wired in the inspector.
        Button(f, "GMAddCoin", "GM加金币").onClick.AddListener(g.GMAddCoin);
        Button(f, "GMClearAD", "GM重置加速").onClick.AddListener(g.GMClearAD);

        // The shop root is stored on the platform manager, not on the garage.
        pm.shopItemRoot = Child(f, "shopItemRoot").transform;
        g.siList = new List<ShopItem>();
        // Forty entries for levels 0..39, matching the first forty car prefabs.
        for (int i = 0; i < 40; i++) g.siList.Add(Shop(pm.shopItemRoot, "ShopItem" + i, i));
        // The two special entries use levels 40 and 41 with models 2 and 5, the same as the
        // prefabs made in Build.
        g.specialCar_1 = Off(Shop(f, "specialCar_1", 40));
        g.specialCar_1.carIndex = 2;
        g.specialCar_2 = Off(Shop(f, "specialCar_2", 41));
        g.specialCar_2.carIndex = 5;
        var profit = Child(g.transform, "ProfitTxt").transform;
        // Eighteen profit labels, all starting invisible. The list of them is not stored anywhere.
        for (int i = 0; i < 18; i++) Clear(Text(profit, "profit" + i));
        return g;
    }

    // A shop entry in the owned look; SetItem switches it.
    static ShopItem Shop(Transform parent, string name, int level)
    {
        var s = Child<ShopItem>(parent, name);
        var t = s.transform;
        s.level = level;
        s.canBuyBg = Off(Image(t, "canBuyBg").gameObject);
        s.carImg = Child<RawImage>(t, "carImg");
        s.selectBtn_1 = Button(t, "selectBtn_1");
        s.selectBtn_2 = Button(t, "selectBtn_2");
        s.carLevelTxt = Text(t, "carLevelTxt");
        s.hadText = Text(t, "hadText", "已拥有").gameObject;
        s.usingLabel = Off(Text(t, "usingLabel", "使用中").gameObject);
        s.dontHaveLabel = Off(Text(t, "dontHaveLabel", "未拥有").gameObject);
        s.lockImg = Off(Image(t, "lockImg").gameObject);
        s.buyBtn = Off(Button(t, "buyBtn").gameObject);
        // The price group lives inside the hidden buy button, so it shows only when the button
        // does.
        s.price = Child(s.buyBtn.transform, "price");
        s.priceTxt = Text(s.price.transform, "priceTxt");
        s.selectFrame = Off(Image(t, "selectFrame").gameObject);
        return s;
    }

    static LevelManager LevelChoose(Transform ui)
    {
        var l = Off(Child<LevelManager>(ui, "LevelChoose"));
        var t = l.transform;
        l.closeBtn = Button(t, "closeBtn");
        l.scroll = Child<ScrollTemplate>(t, "scroll");
        var content = Child(l.scroll.transform, "content").transform;
        l.levelIconList = new List<Transform>();
        // The three maps, then the "coming soon" icon (level -1) that ends the row.
        for (int i = 0; i < 4; i++)
        {
            // Names are Map0..Map2, then MapSoon.
            var map = Child<Leveltem>(content, i < 3 ? "Map" + i : "MapSoon");
            map.gameObject.AddComponent<Image>();
            // The last icon gets level -1.
            map.level = i < 3 ? i : -1;
            map.lockImg = Image(map.transform, "lockImg").gameObject;
            // Icons are spaced 535 units apart along x: 0, 535, 1070 and 1605.
            map.transform.localPosition = new Vector3(535 * i, 0, 0);
            l.levelIconList.Add(map.transform);
        }
        l.doneGo = Child(t, "doneGo");
        l.levelText = Text(l.doneGo.transform, "levelText");
        l.infoText = Text(l.doneGo.transform, "infoText");
        // The undone view starts off, while doneGo stays visible.
        l.unDoGo = Off(Child(t, "unDoGo"));
        Text(l.unDoGo.transform, "Text", "敬请期待");
        l.confirmBtn = Button(t, "confirmBtn", "确定");
        l.upgradeBtn = Button(t, "upgradeBtn", "");
        return l;
    }

    static SettingManager Setting(Transform ui)
    {
        var s = Off(Child<SettingManager>(ui, "Setting"));
        s.closeBtn = Button(s.transform, "closeBtn");
        // Each switch is a labelled button with a point image as its child.
        s.shakeBtn = Switch(s.transform, "shakeBtn", "震动");
        s.musicBtn = Switch(s.transform, "musicBtn", "音乐");
        s.volumeBtn = Switch(s.transform, "volumeBtn", "音效");
        s.btnOpen = Art("btn_open");
        s.btnClose = Art("btn_close");
        return s;
    }

    static Button Switch(Transform parent, string name, string label)
    {
        var b = Button(parent, name, label);
        Image(b.transform, "point");
        return b;
    }

    static TipsPageManager TipsPage(Transform ui)
    {
        var p = Off(Child<TipsPageManager>(ui, "TipsPage"));
        var t = p.transform;
        // Three groups are built, the new-car, ad and new-scene tips, and all of them are visible
        // inside a panel that starts off.
        p.newCarTips = Child(t, "GetNewCar");
        var n = p.newCarTips.transform;
        Text(n, "Text (2)", "合成奖励");
        Image(n, "coin");
        p.coinTxt = Text(n, "coinTxt");
        p.getDoubleBtn = Button(n, "getDoubleButton", "双倍领取");
        p.getBtn = Button(n, "getBtn", "领取");
        p.adTips = Child(t, "adTips");
        // The ad button holds two label texts, and both start visible.
        p.adBtn = Button(p.adTips.transform, "btn");
        Text(p.adBtn.transform, "first", "免费加速");
        Text(p.adBtn.transform, "normal", "看视频加速");
        p.closeBtn = Button(p.adTips.transform, "closeBtn");
        p.newSceneTips = Child(t, "newSceneTips");
        var s = p.newSceneTips.transform;
        Text(s, "Text", "解锁新地图");
        p.sceneName = Text(s, "sceneName");
        p.sceneImg = Image(s, "sceneImg");
        p.goBtn = Button(s, "goBtn", "去看看");
        p.closeBtn_2 = Button(s, "closeBtn_2");
        p.newCarRoot = Child(t, "newCarRoot").transform;
        p.adCar = Child(p.newCarRoot, "adCar");
        return p;
    }

    static Sprite Art(string name)
    {
        // Sprites are loaded from the Resources folder under UI/.
        return Resources.Load<Sprite>("UI/" + name);
    }

    // A text that starts faded out.
    static Text Clear(Text t)
    {
        // White at zero alpha, so the text is invisible until something raises its alpha.
        t.color = new Color(1, 1, 1, 0);
        return t;
    }
}
