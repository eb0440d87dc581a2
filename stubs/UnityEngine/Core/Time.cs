// Stand-in for UnityEngine.Time: a virtual clock advanced by Engine.Frame, so runs repeat exactly.
namespace UnityEngine
{
	public sealed class Time
	{
		private static double s_time;
		private static double s_fixedTime;
		private static double s_realtime;
		private static float s_deltaTime;
		private static float s_timeScale = 1f;
		private static float s_fixedDeltaTime = 0.02f;
		private static bool s_inFixedStep;

		// Inside FixedUpdate these give the fixed step and the fixed clock, as Unity.
		public static float deltaTime
		{
			get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; }
		}

		public static float time
		{
			get { return (float)(s_inFixedStep ? s_fixedTime : s_time); }
		}

		public static float fixedDeltaTime
		{
			get { return s_fixedDeltaTime; }
			set { s_fixedDeltaTime = value; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)s_realtime; }
		}

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value; }
		}

		internal static void Reset()
		{
			s_time = 0;
			s_fixedTime = 0;
			s_realtime = 0;
			s_deltaTime = 0f;
			s_timeScale = 1f;
			s_fixedDeltaTime = 0.02f;
			s_inFixedStep = false;
		}

		internal static void BeginFrame(float frameTime)
		{
			s_realtime += frameTime;
			s_deltaTime = frameTime * s_timeScale;
			s_time += s_deltaTime;
		}

		// Advances the fixed clock by one step while it is behind the frame clock.
		internal static bool NextFixedStep()
		{
			if (s_fixedDeltaTime <= 0f || s_fixedTime + s_fixedDeltaTime > s_time + 1e-7)
			{
				return false;
			}
			s_fixedTime += s_fixedDeltaTime;
			s_inFixedStep = true;
			return true;
		}

		internal static void EndFixedSteps()
		{
			s_inFixedStep = false;
		}
	}
}
