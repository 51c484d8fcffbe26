/*
 * Base for objects that can be eaten: once claimed by an eater, the object glides toward it each
 * frame until released.
 */
using UnityEngine;

public abstract class  SceneResource : MonoBehaviour
{
    public Transform TargetObject;
    public float CheckRadius = 1;
    CharacterStatus st;
    public bool CreatWhenBeEat=false;
    public bool isBeEating;
    public void SetBeEatTarget(Transform targetObject)
    {
        // The first eater keeps its claim; later calls are ignored until CleanTarget.
        if (isBeEating)
        {
            return;
        }
        isBeEating = true;
        st = targetObject.GetComponent<EatCheck>().st;
        TargetObject = targetObject;
    }
    public virtual void LateUpdate()
    {
        if (isBeEating)
        {
            // Releases the object if the eater has died or been deactivated, leaving it free for
            // another claim.
            if (st.IsDie|| !st.gameObject.activeSelf)
            {
                CleanTarget();
                return;
            }
            transform.position = Vector3.Lerp(transform.position, TargetObject.position, 10 * Time.deltaTime);
        }
    }

    public void CleanTarget()
    {
        TargetObject = null;
        isBeEating = false;
    }
    public void OnDisable()
    {
        // Clearing on disable means a re-enabled object comes back unclaimed.
        CleanTarget();
    }

}
