/*
 * When its owner is alive, passes this transform to SetBeEatTarget on every Part-tagged collider
 * it touches.
 */
using UnityEngine;
using UnityEngine.UI;

public class EatCheck : MonoBehaviour
{
    public CharacterStatus st;

    public void OnTriggerEnter(Collider other)
    {
        if (this.st.IsDie)
        {
            return;
        }

        if (other.CompareTag("Part"))
        {
            other.GetComponent<SceneResource>().SetBeEatTarget(transform);
        }
    }
}
