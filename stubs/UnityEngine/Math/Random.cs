// Stand-in for UnityEngine.Random (Unity engine math).
namespace UnityEngine
{
    public static partial class Random
    {
        /// <summary>
        /// The generator starts from a fixed seed of 0, so each run repeats one sequence until
        /// InitState is called, unlike Unity, whose default seed differs between runs.
        /// </summary>
        private static System.Random rng = new System.Random(0);

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        public static float value
        {
            get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); }
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return rng.Next(minInclusive, maxExclusive);
            }
            if (minInclusive > maxExclusive)
            {
                return minInclusive - rng.Next(minInclusive - maxExclusive);
            }
            return minInclusive;
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }
    }
}
