// Stands in for the publisher's mobile plug-in (ads, analytics, cross-promotion, asset downloads): it records
// page views and whether an ad shows, finds no promotion here, and keeps downloads under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class mobileIntegration
{
	public static string id_banner = string.Empty, titulo = "", descripcion = "";
	public static string PRODUCT_ID = "xmas";
	public static List<string> pageViews = new List<string>();
	public static bool adVisible;

	public static void inicializar(string url, bool lite) { }
	public static void trackPageView(string page) { pageViews.Add(page); }
	public static void showAd() { adVisible = true; }
	public static void hideAd() { adVisible = false; }

	// no promotion here: id_banner stays empty
	public static void GetCrossPromotion() { }

	static string persistentFile(string file, int build) { return Path.Combine(Application.persistentDataPath, build + "_" + file); }

	public static bool persistentDownloadExists(string file, int build) { return File.Exists(persistentFile(file, build)); }

	public static string getAssetDownloadURL(string file, bool cached, int build)
	{
		return cached ? "file://" + persistentFile(file, build) : "http://www.game-publisher.example/assets/" + build + "/" + file;
	}

	public static void savePersistentAsset(string file, byte[] bytes, int build) { File.WriteAllBytes(persistentFile(file, build), bytes); }
}
