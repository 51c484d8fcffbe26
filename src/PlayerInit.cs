/*
 * Sets up the player car at scene start from saved preferences (car index, skin index and name)
 * and registers DieEnd on the character's event component. DieEnd shows the explosion, then offers
 * a single rebirth, ends the round, or starts a rebirth, depending on the mode and on whether the
 * rebirth has been used.
 */
using UnityEngine;

public class PlayerInit : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        CharacterStatus CharacterStatus = GetComponent<CharacterStatus>();
        // Must run before SetName and the DieEndEvent assignment, because it is what assigns
        // ChEvent.
        CharacterStatus.SetCarSkinState(Singleton<GlobaldataManager>.Instance.curCarIndex, Singleton<GlobaldataManager>.Instance.curSkinIndex);
        CharacterStatus.SetName(Singleton<GlobaldataManager>.Instance.playerName);
        CharacterStatus.ChEvent.DieEndEvent = DieEnd;
    }

    public void RebirthComplete(CharacterStatus chStatus, Transform EventTarget)
    {
        //爆炸完成，切换成车模型
        chStatus.SetInBirthAnim(false);
    }

    public void DieEnd(CharacterStatus chStatus, Transform EventTarget)
    {
        //爆炸特效
        MonoSingleton_OnlyGM<EffectManager>.instance.CreateDieEffect(EventTarget.position, chStatus.transform.rotation);

        //爆炸状态，可重生1次
        chStatus.ShowBoom(true);

        // Three-minute mode offers rebirth once. After it has been used, the result shows. Other modes
        // rebirth automatically after 3 s.
        if ((GAMEMODE)(MonoSingleton_OnlyGM<Global>.instance.GameModel) == GAMEMODE.ThreeMinutes)
        {

            if (!(bool)(MonoSingleton_OnlyGM<Global>.instance.UseReBirth))
            {
                MonoSingleton_OnlyGM<UIManager>.instance.ShowReBirth(true);
            }
            else
            {
                //玩家本身无重生机会，直接结算
                MonoSingleton_OnlyGM<Global>.instance.ShowEnd(false, 1.5f, MonoSingleton_OnlyGM<EnemyManager>.instance.ToTalLeft);
            }
        }
        else
        {
            // BeginRebirth(3) counts down three seconds and keeps the car invulnerable for two
            // more, five seconds in total.
            chStatus.BeginRebirth(3);
        }
    }

    public void CallResult()
    {
        MonoSingleton_OnlyGM<Global>.instance.ShowResult(false, -1);
    }
}
