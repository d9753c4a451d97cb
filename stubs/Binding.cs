// Stand-in for the native plug-in that reaches the phone's ranking, ad banner, share sheet, store
// pages and dictionary: each call prints one line, Binding.<method>(<arguments>), and does nothing
// else.
using UnityEngine;

public static class Binding
{
	static void Print(string method, params object[] arguments)
	{
		Debug.Log("Binding." + method + "(" + string.Join(", ", arguments) + ")");
	}

	public static void initRanking() => Print("initRanking");
	public static void initAdBanner() => Print("initAdBanner");
	public static void reportScoreJA(int score) => Print("reportScoreJA", score);
	public static void reportScoreEN(int score) => Print("reportScoreEN", score);
	public static void showLeaderboard() => Print("showLeaderboard");
	public static void showGarbezoApps() => Print("showGarbezoApps");
	public static void share(string text, string hashtag) => Print("share", text, hashtag);
	public static void showThisApp() => Print("showThisApp");
	public static void checkWord(string word) => Print("checkWord", word);
}
