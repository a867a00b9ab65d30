/// <summary>
/// End-point modes AUTO, AUTOCLOSED and EXPLICIT, numbered 0 to 2.
/// </summary>
public enum eEndPointsMode
{
    AUTO = 0,
    AUTOCLOSED = 1,
    EXPLICIT = 2,
}
