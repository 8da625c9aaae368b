/*
 * Holds 41 public string constants. Twenty-eight are named for leaderboards across four regions
 * and thirteen for achievements, and callers pass them by name wherever an id string is needed. No
 * method or state is involved: each value is const, so it is fixed at compile time and copied into
 * the code that reads it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace galmeviathedeathfin
{
	/// <summary>
	/// A static class cannot be instantiated, so callers read these as GPGSIds.name. A value
	/// changed here reaches code in another assembly only after that code is rebuilt, because
	/// consts are inlined.
	/// </summary>
	public static class GPGSIds
	{
		/// <summary>
		/// Each of the four regions (america, africa, arctic, asia) has leaderboard constants for
		/// levels 1 to 4 and 6 to 8 only, and no region has a level 5 field.
		/// </summary>
		public const string leaderboard_america_level_2 = "YOUR_LEADERBOARD_AMERICA_LEVEL_2_ID";

		public const string leaderboard_america_level_3 = "YOUR_LEADERBOARD_AMERICA_LEVEL_3_ID";

		public const string leaderboard_america_level_4 = "YOUR_LEADERBOARD_AMERICA_LEVEL_4_ID";

		/// <summary>
		/// These are const strings, so unlike static readonly fields they can serve as switch case
		/// labels or attribute arguments.
		/// </summary>
		public const string achievement_unrivalled_brilliance = "YOUR_ACHIEVEMENT_UNRIVALLED_BRILLIANCE_ID";

		public const string leaderboard_america_level_6 = "YOUR_LEADERBOARD_AMERICA_LEVEL_6_ID";

		public const string leaderboard_america_level_7 = "YOUR_LEADERBOARD_AMERICA_LEVEL_7_ID";

		public const string leaderboard_america_level_8 = "YOUR_LEADERBOARD_AMERICA_LEVEL_8_ID";

		public const string achievement_american_pie = "YOUR_ACHIEVEMENT_AMERICAN_PIE_ID";

		public const string leaderboard_africa_level_1 = "YOUR_LEADERBOARD_AFRICA_LEVEL_1_ID";

		public const string leaderboard_africa_level_2 = "YOUR_LEADERBOARD_AFRICA_LEVEL_2_ID";

		public const string leaderboard_africa_level_3 = "YOUR_LEADERBOARD_AFRICA_LEVEL_3_ID";

		public const string leaderboard_africa_level_4 = "YOUR_LEADERBOARD_AFRICA_LEVEL_4_ID";

		public const string leaderboard_africa_level_6 = "YOUR_LEADERBOARD_AFRICA_LEVEL_6_ID";

		public const string leaderboard_africa_level_7 = "YOUR_LEADERBOARD_AFRICA_LEVEL_7_ID";

		public const string leaderboard_africa_level_8 = "YOUR_LEADERBOARD_AFRICA_LEVEL_8_ID";

		public const string leaderboard_arctic_level_3 = "YOUR_LEADERBOARD_ARCTIC_LEVEL_3_ID";

		public const string leaderboard_arctic_level_4 = "YOUR_LEADERBOARD_ARCTIC_LEVEL_4_ID";

		public const string leaderboard_arctic_level_6 = "YOUR_LEADERBOARD_ARCTIC_LEVEL_6_ID";

		public const string leaderboard_arctic_level_7 = "YOUR_LEADERBOARD_ARCTIC_LEVEL_7_ID";

		public const string leaderboard_arctic_level_8 = "YOUR_LEADERBOARD_ARCTIC_LEVEL_8_ID";

		public const string achievement_cardbird = "YOUR_ACHIEVEMENT_CARDBIRD_ID";

		public const string achievement_hoard_reward = "YOUR_ACHIEVEMENT_HOARD_REWARD_ID";

		public const string achievement_excellence_obsession = "YOUR_ACHIEVEMENT_EXCELLENCE_OBSESSION_ID";

		public const string leaderboard_asia_level_1 = "YOUR_LEADERBOARD_ASIA_LEVEL_1_ID";

		public const string leaderboard_asia_level_2 = "YOUR_LEADERBOARD_ASIA_LEVEL_2_ID";

		public const string leaderboard_asia_level_3 = "YOUR_LEADERBOARD_ASIA_LEVEL_3_ID";

		public const string leaderboard_asia_level_4 = "YOUR_LEADERBOARD_ASIA_LEVEL_4_ID";

		public const string achievement_backwards_flying_jig = "YOUR_ACHIEVEMENT_BACKWARDS_FLYING_JIG_ID";

		public const string leaderboard_asia_level_6 = "YOUR_LEADERBOARD_ASIA_LEVEL_6_ID";

		public const string achievement_asian_occasion = "YOUR_ACHIEVEMENT_ASIAN_OCCASION_ID";

		public const string leaderboard_asia_level_8 = "YOUR_LEADERBOARD_ASIA_LEVEL_8_ID";

		public const string achievement_parental_approval = "YOUR_ACHIEVEMENT_PARENTAL_APPROVAL_ID";

		public const string achievement_valuable_contribution = "YOUR_ACHIEVEMENT_VALUABLE_CONTRIBUTION_ID";

		/// <summary>
		/// Arctic levels 1 and 2, asia level 7 and america level 1 are declared apart from the rest
		/// of their regions, near the end, so find an entry by its name rather than by where it
		/// sits.
		/// </summary>
		public const string leaderboard_arctic_level_1 = "YOUR_LEADERBOARD_ARCTIC_LEVEL_1_ID";

		public const string achievement_ton_of_fun = "YOUR_ACHIEVEMENT_TON_OF_FUN_ID";

		public const string achievement_safar_sogood = "YOUR_ACHIEVEMENT_SAFAR_SOGOOD_ID";

		public const string achievement_freezer_pleaser = "YOUR_ACHIEVEMENT_FREEZER_PLEASER_ID";

		public const string leaderboard_asia_level_7 = "YOUR_LEADERBOARD_ASIA_LEVEL_7_ID";

		public const string leaderboard_arctic_level_2 = "YOUR_LEADERBOARD_ARCTIC_LEVEL_2_ID";

		public const string achievement_speed_need = "YOUR_ACHIEVEMENT_SPEED_NEED_ID";

		/// <summary>
		/// Every value in the class is distinct, so a string compared against these constants
		/// matches at most one field.
		/// </summary>
		public const string leaderboard_america_level_1 = "YOUR_LEADERBOARD_AMERICA_LEVEL_1_ID";
	}
}
