using System;

namespace GlobalEngine.Base
{
    /// <summary>
    /// An element that advances with game time.
    /// </summary>
    public interface IUpdateable
    {
        void Update(TimeSpan elapsedGameTime);
    }
}
