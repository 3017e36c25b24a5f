using UnityEngine;

/// <summary>
/// How far a character's skill has charged, from 0 to 1.
/// </summary>
public class ItemGauge : MonoBehaviour
{
    private float fillValue_;

    public float cFillValue { get { return fillValue_; } set { fillValue_ = Mathf.Clamp01(value); } }
}
