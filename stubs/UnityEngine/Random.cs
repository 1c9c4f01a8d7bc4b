// Stand-in for Unity's Random: a real pseudo-random generator whose whole state is the int `seed`,
// so code that swaps the seed in and out (ObretiaRandom) resumes its own sequence.
namespace UnityEngine
{
    public static class Random
    {
        static uint state = (uint)System.Environment.TickCount | 1u;

        public static int seed
        {
            get { return (int)state; }
            set { state = (uint)value; }
        }

        // xorshift32 (a zero state is moved off zero so the sequence does not stick)
        static uint Next()
        {
            uint x = state == 0 ? 0x6C078965u : state;
            x ^= x << 13;
            x ^= x >> 17;
            x ^= x << 5;
            state = x;
            return x;
        }

        public static float value { get { return Next() / (float)uint.MaxValue; } }

        // The upper bound is exclusive; min is returned when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return min + (int)(Next() % (uint)(max - min));
        }

        // Both bounds are inclusive.
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
