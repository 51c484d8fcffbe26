using UnityEngine;
using static Build;

/// <summary>
/// Scene GameFirst: the Game arena with the tutorial's guide, its tips and the end button.
/// </summary>
public static class FirstGameScene
{
    // The tip of each tutorial step (FirstGameGuid.Step).
    static readonly string[] Tips = { "开到目标点", "松开手指加速", "吃掉物品，变长10米", "吃掉两个道具", "寻找敌人", "撞向敌人，击杀它", "吃掉敌人的碎片", "教学完成" };

    public static void Build()
    {
        var global = GameScene.Arena(true);
        // The tutorial's own tips say what to do, in place of the match's start tip.
        global.CanvasTrans.GetComponent<UIManager>().GameInfo.tips.SetActive(false);
        Child<LoadFirstGame>(null, "LoadFirstGame");

        var guid = Child<FirstGameGuid>(null, "FirstGameGuid");
        guid.Player = global.Player.transform;
        guid.Point = Child(guid.transform, "Point").transform;
        guid.Point.position = new Vector3(70, 0.5f, 58);
        guid.GuiTips = Child<GuidRoad>(guid.transform, "GuiTips").transform;
        Child<SpriteRenderer>(guid.GuiTips, "Arrow");

        var ui = Child<FirstGameUI>(global.CanvasTrans, "FirstGameUI");
        ui.PlayerTrans = global.Player.transform;
        ui.TargetGuidPoint = Image(ui.transform, "TargetGuidPoint");
        ui.GuidTextTips = new Transform[Tips.Length];
        for (int i = 0; i < Tips.Length; i++) ui.GuidTextTips[i] = Text(ui.transform, "tips" + i, Tips[i]).transform;
        ui.continueButton = Button(ui.transform, "continueButton", "继续");
        ui.continueButton.onClick.AddListener(ui.EndStudy);
    }
}
