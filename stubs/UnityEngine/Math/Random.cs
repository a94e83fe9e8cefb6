// Stand-in for Unity's Random: a fixed-seed System.Random so runs are repeatable.
namespace UnityEngine
{
    public static class Random
    {
        public const int DefaultSeed = 12345;
        /// <summary>
        /// Unity seeds its generator differently on each start, while this stub always starts from
        /// DefaultSeed.
        /// </summary>
        static System.Random rng = new System.Random(DefaultSeed);
        static int currentSeed = DefaultSeed;

        public static int seed { get => currentSeed; set => InitState(value); }
        public static void InitState(int seed) { currentSeed = seed; rng = new System.Random(seed); }

        public static float value => (float)rng.NextDouble();

        public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();

        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + (long)(rng.NextDouble() * ((long)max - min)));
            if (min > max) return (int)(min - (long)(rng.NextDouble() * ((long)min - max)));
            return min;
        }
    }
}
