using System;

namespace GlobalEngine.Base
{
    /// <summary>
    /// The game's one random number generator.
    /// </summary>
    public class RandomNumGen
    {
        private static readonly RandomNumGen _instance = new RandomNumGen();
        private readonly Random _random = new Random();

        public static RandomNumGen Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// A number from minInclusive up to, but not including, maxExclusive.
        /// </summary>
        public int Next(int minInclusive, int maxExclusive)
        {
            return _random.Next(minInclusive, maxExclusive);
        }
    }
}
