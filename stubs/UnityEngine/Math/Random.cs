// Stand-in for UnityEngine's Random (Unity is not here): int Range excludes max, float Range
// includes both ends, as in Unity.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        // Uniform in [0, 1], both ends included.
        public static float value => (float)(rng.NextInt64(0, (1L << 24) + 1) / (double)(1 << 24));

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max)
        {
            if (min < max) return min + (int)rng.NextInt64((long)max - min);
            if (min > max) return max + 1 + (int)rng.NextInt64((long)min - max);
            return min;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
