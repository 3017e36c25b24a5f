/*
 * Rotates the assigned transform about its local Y axis while the pointer drags, by -0.7 degrees
 * per pixel of horizontal movement.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class RotateYAxis : MonoBehaviour,IDragHandler {
    [SerializeField]
    private Transform monTransform_;
    void Update() {

    }

    public void OnDrag(PointerEventData data)
    {
        monTransform_.rotation *= Quaternion.Euler(new Vector3(0, -data.delta.x*0.7f, 0));
    }
}
