using UnityEngine;

/// <summary>
/// A one-shot effect shown on a character; it removes itself after its life time.
/// </summary>
public class Particle : MonoBehaviour
{
    public enum ParticleType { ef_chimera_transform, ef_skl_summon_golem }

    [SerializeField]
    private float lifeTime = 1f;

    private void Start()
    {
        Object.Destroy(gameObject, lifeTime);
    }

    public void Destroy()
    {
        Object.Destroy(gameObject);
    }
}
