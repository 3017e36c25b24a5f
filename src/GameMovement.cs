using UnityEngine;

public class GameMovement
{
    public enum MoveType { GoLeft, GoRight, GoRightFast }

    // Travelling monsters run off the field at three times their speed.
    private static readonly float FAST_RATE = 3f;

    public static Vector3 GetDirection(MoveType moveType)
    {
        if (moveType == MoveType.GoLeft) return Vector3.left;
        if (moveType == MoveType.GoRight) return Vector3.right;
        return Vector3.right * FAST_RATE;
    }
}
