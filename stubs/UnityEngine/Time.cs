// Stands in for UnityEngine.Time: advanced by Host.Step, not by the wall clock, so runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		static float frameDelta, unscaledDelta, m_time, m_fixedTime;
		internal static bool inFixedStep;

		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float time { get { return inFixedStep ? m_fixedTime : m_time; } }
		public static float fixedTime { get { return m_fixedTime; } }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Equal to unscaledTime here, since both grow by the stepped dt; in Unity it follows the
		/// real clock even when frames run slow.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return m_time - levelLoadTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		internal static float levelLoadTime;

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDelta = dt;
			frameDelta = dt * timeScale;
			m_time += frameDelta;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
		}

		internal static void FixedStep() { m_fixedTime += fixedDeltaTime; }

		internal static void Reset()
		{
			frameDelta = unscaledDelta = m_time = m_fixedTime = levelLoadTime = 0f;
			unscaledTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			inFixedStep = false;
		}
	}
}
