/*
 * Turns input callbacks into CharacterMotor calls. Releasing a touch adds a 0.4 speed boost and
 * touching again removes it, a drag past a dead zone steers, and Update moves the character
 * forward every frame. MoveBegin starts the game through the first-game or normal loader if it has
 * not started yet.
 */
using UnityEngine;


public class CharacterInputController : MonoBehaviour {

    private float EffectOffset = 0.15f;
    private CharacterMotor chMotor;

    private bool InSpeedUp;


    public void Start () {
        chMotor = this.GetComponent<CharacterMotor> ();
    }


    public void MoveBegin () {
        if (!Global.instance.IsStart) {
            if (Global.instance.IsFirstGame) {
                LoadFirstGame.instance.StartGame ();
            } else {
                LoadGame.instance.StartGame ();
            }
        }
    }


    public void TouchBegin () {

        // The motor's InSpeedUp flag gates both handlers, so the boost is never stacked or removed
        // twice. With DefaultSpeed 10, the 0.4 boost is worth 4 speed units.
        if (chMotor.InSpeedUp && Global.instance.IsStart) {
            chMotor.InSpeedUp = false;
            chMotor.SpeedUp ( -0.4f);
            chMotor.ShowSpeedUpFx (chMotor.InSpeedUp);
        }
    }
    public void TouchEnd () {
        if (Global.instance.IsFirstGame) {
            FirstGameGuid.instance.SpeedUpPass ();
        }
        if (!chMotor.InSpeedUp && Global.instance.IsStart) {
            chMotor.InSpeedUp = true;
            chMotor.SpeedUp (0.4f);
            chMotor.ShowSpeedUpFx (chMotor.InSpeedUp);
        }

    }


    public void Move (Vector2 move) {
        // Input within ±0.15 on both axes is ignored.
        if (move.x > EffectOffset || move.x < -EffectOffset || move.y > EffectOffset || move.y < -EffectOffset) {
            chMotor.MoveRotation (move.x, move.y);
        }
    }


    private void Update () {

        chMotor.MoveForward ();
    }



}
