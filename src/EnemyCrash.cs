/*
 * Forwards an enemy's trigger contacts to the inherited CrashCall, with its status and the other
 * transform, skipping Enemy-tagged path points whose Owner is this enemy.
 */
using UnityEngine;

public class EnemyCrash : CharacterCrash
{
    private CharacterStatus chStatus;

    private void Awake()
    {
        chStatus = GetComponent<CharacterStatus>();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy") && other.GetComponent<PathPoint>().Owner == transform)
        {
            return;
        }

        if (CrashCall != null)
        {
            CrashCall(chStatus, other.transform);
        }
    }
}
