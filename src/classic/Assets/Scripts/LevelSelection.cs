/*
 * Static tables for the one world, each indexed by world and the nested ones then by level. Every
 * array needs one entry per world, and each nested row needs LevelCount entries, here 12.
 * isUnlocked keeps 1 or 0 under GameUnlocked in PlayerPrefs and saves on each set.
 */
using UnityEngine;

// Mundos y niveles: un mundo, Navidad
public class LevelSelection {

	public static int[] LevelCount = {12};
	public static string[] LevelButton = {"christmas"};
	public static int[] LevelsNew = {0};
	public static int[] LevelsUnlocked = {4};
	public static int[][] LevelStarsNeeded = { new int[] {0, 0, 0, 3, 0, 0, 9, 0, 0, 15, 0, 0} };
	public static int[][] LevelNumbers = { new int[] {1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12} };
	public static string[] LevelPath = {"Levels01/"};

	public static int era_unlock_price = 100;
	public static int buildNumber = 1;

	public static bool isUnlocked {
		get { return PlayerPrefs.GetInt("GameUnlocked", 0) == 1; }
		set {
			PlayerPrefs.SetInt("GameUnlocked", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static string getUrlCurrent() {
		return "https://play.google.com/store/apps/details?id=com.gamepublisher.traincrisischristmas";
	}

	public static void goToAppStore() {
		Application.OpenURL(getUrlCurrent());
	}

	public static void goToAppStoreClassic() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.gamepublisher.traincrisis");
	}

	public static string getEraFilename(int world) {
		// World 1 gives "era1.unity3d".
		return "era" + world + ".unity3d";
	}
}
