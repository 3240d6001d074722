// Stand-in for the Unity engine: Social with UnityEngine.SocialPlatforms (+ .Impl, .GameCenter) and
// UnityEngine.Analytics. The local user signs in at once; reports and events are printed, nothing is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class LocalUser : ILocalUser
	{
		public bool authenticated { get; internal set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Console.WriteLine("Social: local user signed in");
			callback?.Invoke(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	// kept so that the game's using directive for this namespace resolves
	public class GameCenterPlatform { }
}

namespace UnityEngine
{
	public static class Social
	{
		static LocalUser user = new LocalUser();

		public static ILocalUser localUser => user;

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Console.WriteLine("Social: ReportProgress " + achievementID + " " + progress.ToString("0.0", CultureInfo.InvariantCulture));
			// The callback's result reflects only whether Authenticate was called, not any reply
			// from a platform as in Unity.
			callback?.Invoke(user.authenticated);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine("Social: ReportScore " + score + " " + board);
			callback?.Invoke(user.authenticated);
		}

		public static void ShowAchievementsUI() => Console.WriteLine("Social: ShowAchievementsUI");

		internal static void ResetState() => user = new LocalUser();
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
		{
			string data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
			Console.WriteLine("Analytics: " + customEventName + data);
			return AnalyticsResult.Ok;
		}
	}
}
