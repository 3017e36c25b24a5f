/// <summary>
/// An effect's strength and how many seconds it lasts.
/// </summary>
[System.Serializable]
public class Effect
{
    public float value;
    public float seconds;

    public Effect(Effect origin)
    {
        if (origin != null)
        {
            value = origin.value;
            seconds = origin.seconds;
        }
    }
}
