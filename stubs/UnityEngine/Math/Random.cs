// Stand-in for Unity 4's UnityEngine.Random: one seedable generator, so runs repeat exactly.
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random s_random = new System.Random(0);

		// Setting the seed restarts the sequence.
		public static int seed
		{
			set { s_random = new System.Random(value); }
		}

		// Max is exclusive; an empty range gives min.
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return s_random.Next(min, max);
		}
	}
}
