/*
 * Reaches an Android Java plugin through a class and its getInstance object, both created lazily
 * and cached in static fields.
 */
using UnityEngine;

public static class PluginTest {

	private const string pluginName = "soccerbeach.midevan.com.unity.MyPlugin";

	private static AndroidJavaClass _pluginClass;
	private static AndroidJavaObject _pluginInstance;
	
	public static AndroidJavaClass PluginClass
	{
		get
		{
			if (_pluginClass == null)
			{
				_pluginClass = new AndroidJavaClass(pluginName);
			}
			return _pluginClass;
		}
	}
	
	public static AndroidJavaObject PluginInstance
	{
		get
		{
			if (_pluginInstance == null)
			{
				_pluginInstance = PluginClass.CallStatic<AndroidJavaObject>("getInstance");
			}
			return _pluginInstance;
		}
	}

	public static int getDisplayRealHeightPixels()
	{
		// On Android with a plugin instance, asks the plugin's static getDisplayRealHeightPixels;
		// everywhere else, falls back to Screen.height.
		if(Application.platform == RuntimePlatform.Android){
			if(PluginInstance != null){
				return PluginInstance.CallStatic<int>("getDisplayRealHeightPixels");
			} else {
				return Screen.height;
			}
		} else {
			return Screen.height;
		}
	}

}
