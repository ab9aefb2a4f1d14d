namespace GlobalEngine.Base
{
    /// <summary>
    /// What a child's BoundingBox follows of its parent. Position is the default value.
    /// </summary>
    public enum ParentSyncType
    {
        Position = 0,
        Rotation,
        Size,
        PositionOnly = Position,
        SizeOnly = Size,
        Top = Position,
        /// <summary>Position, rotation and size together.</summary>
        Transform
    }
}
