/*
 * Writes the localized word for "level" followed by the current stage into this object's Text, and
 * rewrites it whenever the language changes.
 */
using UnityEngine;

public class UI_Level : MonoBehaviour {
	
	public string[] levelString;
	
	private UnityEngine.UI.Text text;
	
	void Awake(){
		// Unsubscribed in OnDestroy, so a destroyed label is not called on a later language
		// change.
		DataManager.OnChangeLanguage += Initialize;
	}

	void OnDestroy(){
		DataManager.OnChangeLanguage -= Initialize;
	}
	
	public void Initialize(){
		string string_level;
		switch(PlayerPrefs.GetString("Language")){
		case "English":
			string_level = levelString[0];
			break;
		case "Spanish":
			string_level = levelString[1];
			break;
		case "Portuguese":
			string_level = levelString[2];
			break;
		case "Arabic":
			string_level = levelString[3];
			break;
		case "French":
			string_level = levelString[4];
			break;
		case "Japanese":
			string_level = levelString[5];
			break;
		case "German":
			string_level = levelString[6];
			break;
		case "Korean":
			string_level = levelString[7];
			break;
		case "Chinese":
			string_level = levelString[8];
			break;
		case "Indian":
			string_level = levelString[9];
			break;
		case "Russian":
			string_level = levelString[10];
			break;
		
		// Unrecognized or unset languages fall back to entry 0, and levelString needs eleven
		// entries.
		default:
			string_level = levelString[0];
			break;
		}
		if (text == null) {
			text = GetComponent<UnityEngine.UI.Text> ();
		}
		text.text = string_level+" - "+DataManager.stage;
	}
}
