/// <summary>
/// Orientation modes NODE (0) and TANGENT (1).
/// </summary>
public enum eOrientationMode
{
    NODE = 0,
    TANGENT = 1,
}
