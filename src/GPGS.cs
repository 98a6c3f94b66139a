/*
 * Static string constants naming five achievements and two leaderboards, normal-time and
 * hard-time; the two leaderboard values equal the Android leaderboard IDs that Service assigns in
 * Awake.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public static class GPGS
{
	public const string achievement_photo_collage_puzzles1 = "YOUR_ACHIEVEMENT_ID_1";
	public const string achievement_photo_collage_puzzles2 = "YOUR_ACHIEVEMENT_ID_2";
	public const string achievement_photo_collage_puzzles3 = "YOUR_ACHIEVEMENT_ID_3";
	public const string achievement_photo_collage_puzzles4 = "YOUR_ACHIEVEMENT_ID_4";
	public const string achievement_photo_collage_puzzles5 = "YOUR_ACHIEVEMENT_ID_5";

	public const string leaderboard_normal_time = "YOUR_LEADERBOARD_ID_NORMAL";
	public const string leaderboard_hard_time   = "YOUR_LEADERBOARD_ID_HARD";
}
