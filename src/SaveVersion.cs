/// <summary>
/// Major.minor save format version that defaults to the current constants, 1.0, and prints as
/// "major.minor". CompareOther tells how the other version relates to this one: Greater when the
/// other is newer, so this at 0.9 against other 1.0 gives Greater.
/// </summary>
[System.Serializable]
public class SaveVersion
{
    public enum CompareResult
    {
        Greater,
        Same,
        Less
    }

    public int m_major = cMajorSaveVersion;
    public int m_minor = cMinorSaveVersion;

    public const int cMajorSaveVersion = 1;
    public const int cMinorSaveVersion = 0;

    public CompareResult CompareOther(SaveVersion other)
    {
        if (other.m_major < m_major ||
            (other.m_major == m_major && other.m_minor < m_minor))
        {
            return (CompareResult.Less);
        }
        else if (other.m_major > m_major ||
                 (other.m_major == m_major && other.m_minor > m_minor))
        {
            return (CompareResult.Greater);
        }

        return (CompareResult.Same);
    }

    public override string ToString()
    {
        return (m_major + "." + m_minor);
    }
}
