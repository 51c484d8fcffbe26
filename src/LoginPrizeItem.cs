/*
 * A daily-login reward slot whose button, once pressed, marks the slot as claimed and grants the
 * reward picked by index. SetHasGot, SetCanClick and SetWillBeClick each swap the three images,
 * the label and state together, and only SetCanClick leaves the button enabled. Claiming plays a
 * click sound when sound is on, then either shows a coin tip, hides the "vfx_ui_qiandao" child and
 * reports the amount, or shows a new car.
 */
using UnityEngine;
using UnityEngine.UI;
public class LoginPrizeItem : MonoBehaviour
{
   public Image topImg;
   public Image bottomImg;
   public Image middleImg;
   public Text bottomText;
   public Button botBtn;
    public LoginPrizeState state;
    public int index; // 领取类型的索引
    // Start is called before the first frame update
    void Start()
    {
        // The listener is added in Start, so clicks before the first frame reach no handler.
        botBtn.onClick.AddListener(_OnbtnClick);
    }
    void _OnbtnClick()
    {
        // SetHasGot runs before the reward is granted, disabling the button so a later click does
        // not grant the same reward again.
        SetHasGot();
        if (Singleton<GlobaldataManager>.Instance.isPlaySound)
            SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click);
        // Index 0, 1, 3, 4 and 5 give coins (200000 up to 50000000), 2 and 6 show cars 40 and 41,
        // and any other index only marks the slot as claimed.
        switch (index)
        {
            case 0:
                MonoSingleton_OnlyGM<MyGameManager>.instance.dlMgr.ShowGetCoinTips(200000);
                this.transform.Find("vfx_ui_qiandao").gameObject.SetActive(false);

                // The amount is sent as a string and matches the number passed to the coin tip
                // above.
                JuLiangUN.Instance.SendGetCoins("coin", "qian_dao","200000");
                break;
            case 1:
                MonoSingleton_OnlyGM<MyGameManager>.instance.dlMgr.ShowGetCoinTips(2000000);
                this.transform.Find("vfx_ui_qiandao").gameObject.SetActive(false);
                JuLiangUN.Instance.SendGetCoins("coin", "qian_dao", "2000000");
                break;
            case 2:
                // Car rewards leave the effect child active and send no coin report.
                MonoSingleton_OnlyGM<MyGameManager>.Instance.tpMgr.ShowNewcar(40);
                break;
            case 3:
                MonoSingleton_OnlyGM<MyGameManager>.instance.dlMgr.ShowGetCoinTips(10000000);
                this.transform.Find("vfx_ui_qiandao").gameObject.SetActive(false);
                JuLiangUN.Instance.SendGetCoins("coin", "qian_dao", "10000000");
                break;
            case 4:
                MonoSingleton_OnlyGM<MyGameManager>.instance.dlMgr.ShowGetCoinTips(20000000);
                this.transform.Find("vfx_ui_qiandao").gameObject.SetActive(false);
                JuLiangUN.Instance.SendGetCoins("coin", "qian_dao", "20000000");
                break;
            case 5:
                MonoSingleton_OnlyGM<MyGameManager>.instance.dlMgr.ShowGetCoinTips(50000000);
                this.transform.Find("vfx_ui_qiandao").gameObject.SetActive(false);
                JuLiangUN.Instance.SendGetCoins("coin", "qian_dao", "50000000");
                break;
            case 6:
                MonoSingleton_OnlyGM<MyGameManager>.Instance.tpMgr.ShowNewcar(41);
                break;
        }
    }
    public void SetHasGot()
    {
        // Disabling the Button component stops further clicks while the slot stays visible.
        botBtn.enabled = false;
        topImg.sprite = MonoSingleton_OnlyGM<MyGameManager>.Instance.dlMgr.top_3;
        middleImg.sprite = MonoSingleton_OnlyGM<MyGameManager>.Instance.dlMgr.middle_3;
        bottomImg.sprite = MonoSingleton_OnlyGM<MyGameManager>.Instance.dlMgr.bottom_3;
        bottomText.text = "<color=#E6D5C8FF>已领取</color>";
        state = LoginPrizeState.hasGot;
    }
    public void SetCanClick()
    {
        botBtn.enabled = true;
        topImg.sprite = MonoSingleton_OnlyGM<MyGameManager>.Instance.dlMgr.top_2;
        middleImg.sprite = MonoSingleton_OnlyGM<MyGameManager>.Instance.dlMgr.middle_2;
        bottomImg.sprite = MonoSingleton_OnlyGM<MyGameManager>.Instance.dlMgr.bottom_2;
        bottomText.text = "<color=#ffffff>立即领取</color>";
        state = LoginPrizeState.canGet;
    }
    public void SetWillBeClick()
    {
        // Uses the same _3 sprite set as a claimed slot, so only the label and state tell the two
        // apart.
        botBtn.enabled = false;
        topImg.sprite = MonoSingleton_OnlyGM<MyGameManager>.Instance.dlMgr.top_3;
        middleImg.sprite = MonoSingleton_OnlyGM<MyGameManager>.Instance.dlMgr.middle_3;
        bottomImg.sprite = MonoSingleton_OnlyGM<MyGameManager>.Instance.dlMgr.bottom_3;
        bottomText.text = "<color=#ffffff>即将领取</color>";
        state = LoginPrizeState.willGet;
    }
}
