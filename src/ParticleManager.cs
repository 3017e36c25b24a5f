using UnityEngine;

public class ParticleManager : Singleton<ParticleManager>
{
    /// <summary>
    /// Shows the effect's prefab (Prefab/Particle/<type>) on the character, offset by x and y.
    /// </summary>
    public Particle ShowParticle(GameCharacter character, Particle.ParticleType particleType, float x, float y)
    {
        Particle particle = Instantiate(Resources.Load<Particle>("Prefab/Particle/" + particleType), character.transform);
        particle.transform.localPosition = new Vector3(x, y, 0f);
        return particle;
    }
}
