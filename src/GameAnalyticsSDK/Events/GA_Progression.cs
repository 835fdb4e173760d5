using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
	/// <summary>
	/// Static forwarder for progression events. Every overload funnels into CreateEvent, passing
	/// null for each progression level not given. Levels fill in order 01, 02, 03, so a later level
	/// never appears without the earlier ones.
	/// </summary>
	public static class GA_Progression
	{
		/// <summary>
		/// Adds a new progression event with the supplied properties to the default GameAnalytics instance
		/// </summary>
		/// <param name="progressionStatus">Progression status.</param>
		/// <param name="progression01">Progression01.</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01)
		{
			// Only level 01 is given here; levels 02 and 03 are passed as null.
			CreateEvent(progressionStatus, progression01, null, null);
		}

		/// <summary>
		/// Adds a new progression event with the supplied properties to the default GameAnalytics instance
		/// </summary>
		/// <param name="progressionStatus">Progression status.</param>
		/// <param name="progression01">Progression01.</param>
		/// <param name="progression02">Progression02.</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
		{
			CreateEvent(progressionStatus, progression01, progression02, null);
		}

		/// <summary>
		/// Adds a new progression event with the supplied properties to the default GameAnalytics instance
		/// </summary>
		/// <param name="progressionStatus">Progression status.</param>
		/// <param name="progression01">Progression01.</param>
		/// <param name="progression02">Progression02.</param>
		/// <param name="progression03">Progression03.</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
		{
			CreateEvent(progressionStatus, progression01, progression02, progression03);
		}

		/// <summary>
		/// Adds a new progression event with the supplied properties to the default GameAnalytics instance
		/// </summary>
		/// <param name="progressionStatus">Progression status.</param>
		/// <param name="progression01">Progression01.</param>
		/// <param name="score">Score.</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score)
		{
			// Score overloads mirror the level-only ones but carry an int, which becomes a
			// non-null nullable in CreateEvent.
			CreateEvent(progressionStatus, progression01, null, null, score);
		}

		/// <summary>
		/// Adds a new progression event with the supplied properties to the default GameAnalytics instance
		/// </summary>
		/// <param name="progressionStatus">Progression status.</param>
		/// <param name="progression01">Progression01.</param>
		/// <param name="progression02">Progression02.</param>
		/// <param name="score">Score.</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
			CreateEvent(progressionStatus, progression01, progression02, null, score);
		}

		/// <summary>
		/// Adds a new progression event with the supplied properties to the default GameAnalytics instance
		/// </summary>
		/// <param name="progressionStatus">Progression status.</param>
		/// <param name="progression01">Progression01.</param>
		/// <param name="progression02">Progression02.</param>
		/// <param name="progression03">Progression03.</param>
		/// <param name="score">Score.</param>
		public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
		{
			CreateEvent(progressionStatus, progression01, progression02, progression03, score);
		}

		/// <summary>
		/// Whether a score is present decides the GA_Wrapper call. A score of 0 is still sent
		/// through AddProgressionEventWithScore, while an omitted score uses AddProgressionEvent.
		/// </summary>
		private static void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score = null)
		{
			
			if (score != null)
			{
				GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, (int)score);
			}
			else
			{
				GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03);
			}
		}
	}
}
