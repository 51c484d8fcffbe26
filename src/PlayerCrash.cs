/*
 * Handles the player car's trigger contacts, sorting the other collider by tag into hazards,
 * items, parts and buffs. Hazards are ignored against dead enemy bodies and, for enemies only,
 * during invulnerability; borders still count. In the first game a hazard sends the player back to
 * a fixed point. In NoLimit mode it kills without the full cleanup, and otherwise it plays the
 * death sound, drops parts, clears everything and updates the car count. Pickups grow length or
 * apply a buff, play effects, vibrate when enabled and hand the object back to ItemManager.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;

public class PlayerCrash : CharacterCrash
{
    CharacterStatus _CharacterStatus;
    CharacterBuff _CharacterBuff;

    private void Awake()
    {
        _CharacterStatus = GetComponent<CharacterStatus>();
        _CharacterBuff = GetComponent<CharacterBuff>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Checked first, so no contact, pickups included, is processed until OnEnable clears IsDie
        // on rebirth.
        if (_CharacterStatus.IsDie)
        {
            return;
        }

        if (other.CompareTag("Enemy") || other.CompareTag("Border") || other.CompareTag("EnemyBody"))
        {
            // An EnemyBody collider needs its own CharacterStatus; touching a dead one has no
            // effect.
            if (other.CompareTag("EnemyBody") && other.GetComponent<CharacterStatus>().IsDie)
            {
                return;
            }

            if (other.CompareTag("Enemy") || other.CompareTag("EnemyBody"))
            {
                if (_CharacterBuff.IsInGod)
                {
                    return;
                }
            }


            if (MonoSingleton_OnlyGM<Global>.instance.IsFirstGame)
            {
                _CharacterStatus.ResetStatus();
                _CharacterStatus.transform.position = new Vector3(70f, 0f, 40f);
                _CharacterStatus.GetComponent<CharacterMotor>().nowPoint = new Vector3(70f, 0f, 40f);
                // Resets length and scale and clears the trail and buffs, but keeps the follow UI,
                // so the first game goes on from a fixed spot with the motor's nowPoint matched to
                // it.
                _CharacterStatus.CleanMySelf(false);
                return;
            }

            if ((GAMEMODE)(MonoSingleton_OnlyGM<Global>.instance.GameModel) == GAMEMODE.NoLimit)
            {
                
                // NoLimit deaths skip the death sound and SetCarNum and keep the follow UI shown.
                _CharacterStatus.Die();
                _CharacterStatus.CreateParts();
                _CharacterStatus.CleanMySelf(false);
                return;
            }

            MonoSingleton_OnlyGM<AudioManager>.instance.PlayDie();

            _CharacterStatus.Die();
            _CharacterStatus.CreateParts();
            // The default cleanAll of true also hides the follow UI.
            _CharacterStatus.CleanMySelf();

            MonoSingleton_OnlyGM<Global>.instance.SetCarNum();

            
        }
        else if (other.CompareTag("Item"))
        {
            MonoSingleton_OnlyGM<AudioManager>.instance.PlayEat();
            MonoSingleton_OnlyGM<EffectManager>.instance.CreateCrashEffect(other.transform.position, other.transform.rotation);
            _CharacterStatus.CollectLenght(other.GetComponent<Item>().GivenLength, true);
            MonoSingleton_OnlyGM<ItemManager>.instance.CollectItem(other.gameObject);
            
            // Vibrates only when the setting is on and the item gives more than one unit of
            // length.
            if (Singleton<GlobaldataManager>.Instance.isVibrate&&other.GetComponent<Item>().GivenLength>1)
            {
                MMVibrationManager.Vibrate();
            }
            
            // Items flagged ShowCrashEffect also set CameraController's static shake flag.
            if(other.GetComponent<Item>().ShowCrashEffect)
                CameraController.isshakeCamera = true;
        }
        else if (other.CompareTag("Part"))
        {
            if (Singleton<GlobaldataManager>.Instance.isVibrate)
            {
                MMVibrationManager.Vibrate();
            }


            if (MonoSingleton_OnlyGM<Global>.instance.IsFirstGame)
            {
                MonoSingleton_OnlyGM<FirstGameGuid>.instance.EatPartEnd();
            }

            MonoSingleton_OnlyGM<AudioManager>.instance.PlayEat();            
            _CharacterStatus.CollectLenght(other.GetComponent<Item>().GivenLength, true);
            // The part's CreatWhenBeEat value is passed on to CollectPart along with the part
            // object.
            MonoSingleton_OnlyGM<ItemManager>.instance.CollectPart(other.gameObject, other.GetComponent<Item>().CreatWhenBeEat);
            MonoSingleton_OnlyGM<EffectManager>.instance.CreateEatPartEffect(other.transform.position, other.transform.rotation);

        }
        else if (other.CompareTag("Buff"))
        {
            if (MonoSingleton_OnlyGM<Global>.instance.IsFirstGame)
            {
                MonoSingleton_OnlyGM<FirstGameGuid>.instance.CheckEatBuff();
            }

            if (Singleton<GlobaldataManager>.Instance.isVibrate)
            {
                MMVibrationManager.Vibrate();
            }
            
            MonoSingleton_OnlyGM<AudioManager>.instance.PlayEat();
            _CharacterBuff.EffectBuff(other.GetComponent<Buff>());
            MonoSingleton_OnlyGM<EffectManager>.instance.CreateBuffEffect(other.transform.position, other.transform.rotation);
            MonoSingleton_OnlyGM<ItemManager>.instance.CollectBuff(other.gameObject);
        }
    }
}
