/*
 * Holds one potion effect, starting from a default one, on a Unity component.
 */
using UnityEngine;

public class PosionEffectSkin : MonoBehaviour
{
    public PosionEffect posionEffect = new PosionEffect();
}
