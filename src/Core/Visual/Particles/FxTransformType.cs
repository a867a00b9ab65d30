namespace Core.Visual.Particles
{
    /// <summary>
    /// The node of a unit's visual that an effect attaches to (node names in FxTransformExtensions).
    /// </summary>
    public enum FxTransformType
    {
        None,
        Root,
        Body,
        BodyBone,
        Head,
        HeadBone,
        OverHead,
        Gun,
        LeftHandBone,
        RightHandBone
    }
}
