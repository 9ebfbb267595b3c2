// Stands in for the Umeng analytics SDK: sessions and events go to the log.
using UnityEngine;

namespace Umeng
{
	public class Analytics
	{
		/// <summary>
		/// Calls here only write to the log; the Umeng SDK records these sessions and events and
		/// reports them.
		/// </summary>
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Debug.Log("Umeng start: " + appKey + " " + channelId); }
		public static void SetLogEnabled(bool value) { Debug.Log("Umeng log " + (value ? "on" : "off")); }
		public static void onPause() { Debug.Log("Umeng pause"); }
		public static void onResume() { Debug.Log("Umeng resume"); }
		public static void onKillProcess() { Debug.Log("Umeng kill process"); }
	}

	public class GA : Analytics
	{
		public enum BonusSource { Source2 = 2, Source3, Source4 }
		public static void StartLevel(string level) { Debug.Log("Umeng start level: " + level); }
		public static void FinishLevel(string level) { Debug.Log("Umeng finish level: " + level); }
		public static void Buy(string item, int amount, double price) { Debug.Log("Umeng buy: " + item + " x" + amount + " at " + price); }
		public static void Use(string item, int amount, double price) { Debug.Log("Umeng use: " + item + " x" + amount + " at " + price); }
		public static void Bonus(double coin, BonusSource source) { Debug.Log("Umeng bonus: " + coin + " from " + source); }
	}
}
