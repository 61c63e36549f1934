// Stands in for the leaderboard plug-in: it records the scores sent.
using System.Collections.Generic;

public class Gamecenter
{
	public static List<int> scoresSent = new List<int>();

	public static void init() { }
	public static void uploadScore(int score, string leaderboard, bool isTest) { scoresSent.Add(score); }
}
