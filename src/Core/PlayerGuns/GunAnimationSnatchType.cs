namespace Core.PlayerGuns
{
    /// <summary>
    /// How a unit holds its gun; the animation configs pick their sets by it. NaN stands for no
    /// gun.
    /// </summary>
    public enum GunAnimationSnatchType
    {
        NaN
    }
}
