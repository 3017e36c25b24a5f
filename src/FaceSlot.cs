using UnityEngine;

public class FaceSlot : MonoBehaviour
{
    public enum FaceType { Nomal, Hit }

    private FaceType face_ = FaceType.Nomal;
    private bool fixed_;

    public FaceType cFace { get { return face_; } }

    /// <summary>
    /// A fixed face (the hit face of the dead) ignores later changes that are not fixed. A time above
    /// zero turns the face back to normal after it.
    /// </summary>
    public void SetFace(FaceType face, bool fix, float time)
    {
        if (fixed_ && !fix) return;
        face_ = face;
        fixed_ = fix;
        CancelInvoke("ResetFace");
        if (0f < time) Invoke("ResetFace", time);
    }

    private void ResetFace()
    {
        face_ = FaceType.Nomal;
        fixed_ = false;
    }
}
