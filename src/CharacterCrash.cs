/*
 * Abstract base for crash-handling components; it holds only an assignable CrashCallBack.
 */
using UnityEngine;

public abstract class CharacterCrash : MonoBehaviour {

    public CrashCallBack CrashCall;


}
