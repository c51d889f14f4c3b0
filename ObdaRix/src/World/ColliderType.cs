namespace ObdaRix.World
{
    /// <summary>
    /// Shape used when checking an object for collisions.
    /// </summary>
    public enum ColliderType
    {
        /// <summary>
        /// Will not compute collision
        /// </summary>
        None,
        Sphere,
        Box,
        Line,
        Point
    }
}
