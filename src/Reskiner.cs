/*
 * Holds inspector settings for reskinning the app: build details, icon, folder paths for sprites,
 * sprite packing tag endings, a rate-window link and database connection fields. It also holds
 * references to a rate script and a database manager. No logic is shown, so the fields only carry
 * values.
 */
using UnityEngine;

public class Reskiner : MonoBehaviour
{
	public RateUsScript rateScript;
	public DataBaseManager dbm;

	[Header("BuildSettings")]
	public string productName;
	public string bundleId;
	public int bundleVersion;
	public string appVersion;
	public Texture2D appIcon;

	[Header("Facebook ID")]
	public string FbId;

	[Header("Scene Sprites")]
	[Tooltip("Folder path")]
	public string currProject = "Assets/UI/currPrjoect";
	public string targetProject = "Assets/UI/targetProject";

	[Space]
	[Header("Packing Tag")]
	public string previousTagEnding = "_previousPackingTag";
	public string currentTagEnding = "_currPackingTag";
	public string spritesPath = "Assets/UI/targetProject";

	[Space]
	[Header("Other Settings")]
	public string rateWindowLink = "market://details?id=com.midevan.shootgoalfutsal";

	[Header("DataBase")]
	public string db_host = "database.example";
	public string db_user = "db_user_example";
	public string db_name = "db_name_example";
}
