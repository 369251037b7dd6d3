using UnityEngine;

[System.Serializable]
public class MinMaxRange
{
    public float m_minRange; //Min value
    public float m_maxRange; //Max value

    // Custom constructor for this class which allows us to set a range on creation
    public MinMaxRange(float minRange, float maxRange)
    {
        m_minRange = minRange;
        m_maxRange = maxRange;
    }

    // Gets the minimum value of the range
    public float GetMinRange()
    {
        return m_minRange;
    }

    // Gets the maximum value of the range
    public float GetMaxRange()
    {
        return m_maxRange;
    }

    /// <summary>
    /// True only when both ends are exactly zero, which is read as an unset range.
    /// </summary>
    public bool IsZero()
    {
        return m_minRange == 0.0f && m_maxRange == 0.0f;
    }

    // Maps a value from another range to the matching value in this range
    public float Remap(float t, MinMaxRange otherRange)
    {
        // Example: t=5 in 0..10 gives 0.5, which maps to 30 in a 20..40 range. Both lerps clamp,
        // so results never leave this range.
        return Lerp(otherRange.InverseLerp(t));
    }

    // Clamps the value between the minimum and maximum of the range
    public float Clamp(float v)
    {
        return Mathf.Clamp(v, m_minRange, m_maxRange);
    }

    // Checks if the provided value is within the range 
    public bool Within(float v)
    {
        return v >= m_minRange && v <= m_maxRange;
    }

    // Performs a linear interpolation within the range
    public float Lerp(float t)
    {
        return Mathf.Lerp(m_minRange, m_maxRange, t);
    }

    /// <summary>
    /// Returns a value in 0..1, clamped, and returns 0 when min equals max.
    /// </summary>
    public float InverseLerp(float value)
    {
        return Mathf.InverseLerp(m_minRange, m_maxRange, value);
    }

    // Returns a random value which is within the range 
    public float GetRandomFloat()
    {
        return Random.Range(m_minRange, m_maxRange);
    }

    // Returns a random integer value which is within the range
    public int GetRandomInt()
    {
        // The int overload of Random.Range excludes the max, so for 1.5..3.2 this returns 1, 2 or
        // 3 and never 4.
        return Random.Range(Mathf.FloorToInt(m_minRange), Mathf.CeilToInt(m_maxRange));
    }
}
