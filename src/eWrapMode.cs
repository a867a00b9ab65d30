/// <summary>
/// Wrap modes ONCE (0) and LOOP (1); ONCE is the default value.
/// </summary>
public enum eWrapMode
{
    ONCE = 0,
    LOOP = 1,
}
