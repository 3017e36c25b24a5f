/// <summary>
/// A character's five stat values, one float per StetType.
/// </summary>
public class Stet
{
    public enum StetType { MaxHP, Vit, Str, Dex, Int }

    /// <summary>
    /// Slot i holds StetType i, so a new StetType member needs a larger array.
    /// </summary>
    private float[] values_ = new float[5];

    public float GetValue(StetType stetType)
    {
        return values_[(int)stetType];
    }

    public void SetValue(StetType stetType, float value)
    {
        values_[(int)stetType] = value;
    }

    public void AddValue(StetType stetType, float value)
    {
        values_[(int)stetType] += value;
    }

    /// <summary>
    /// Overwrites every slot, e.g. origin MaxHP 100 at scale 1.5 gives 150.
    /// </summary>
    public void SetScaled(Stet origin, float scale)
    {
        for (int i = 0; i < values_.Length; i++)
            values_[i] = origin.values_[i] * scale;
    }
}
