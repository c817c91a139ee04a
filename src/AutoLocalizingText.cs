using UnityEngine;
using UnityEngine.UI;

//Used on text gameobject to automatically assign a key for localization
[RequireComponent(typeof(Text))]
public class AutoLocalizingText : MonoBehaviour {

	/// <summary>
	/// The text set in the editor, kept as the lookup key so Localize never looks up an already
	/// translated string.
	/// </summary>
	private string startingKey;
	
	Text thisText;
	
	void Awake() {
		//Find the attached text object and cache it for efficiency -- avoiding a GetComponent call on every update
		thisText = GetComponent<Text>();
		
		//Set the key to whatever the initial text is for the attached text object
		startingKey = thisText.text;
		}
	
	/// <summary>
	/// Awake has already cached the key, so each enable re-reads the current GameLanguage.
	/// </summary>
	void OnEnable() {
		Localize();
		}
	
	//Call this to re-localize a text object
	public void Localize() {
		string language = DataSaver.instance.GameLanguage;
		thisText.text = Localization.GetString(language, startingKey);
		}
	
	
}
