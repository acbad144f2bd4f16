/*
 * Loads the text table for one language from a JSON resource and serves strings from it by key. A
 * saved choice in PlayerPrefs takes priority; otherwise the system language picks the table,
 * falling back to English. Changing the choice reloads the table and notifies every registered
 * listener so it can refresh its text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class LocalizationManager : MonoBehaviour {
	private JSONObject strings;
	private static LocalizationManager manager;
	//listeners to localization change events
	private List<ILocalizationChangeListener> listeners;
	public interface ILocalizationChangeListener{
		void onLocalizationChanged();
	}
	/// <summary>
	/// Gets the LocalizationManager
	/// </summary>
	/// <value>The LocalizationManager.</value>
	public static LocalizationManager Manager{
		get{return manager;}
	}
	/// <summary>
	/// Gets the string localized with given key
	/// </summary>
	/// <returns>The localized string</returns>
	/// <param name="key">Key string.</param>
	public static string GetString(string key){

		// Needs Awake to have run so that manager is set. A missing key is logged and yields an
		// empty string, and '±' in stored text becomes a line break.
		if(manager.strings.HasField(key)){
			return manager.strings.GetField(key).str.Replace('±','\n');
		}
		Debug.Log("Missing field "+key);
		return(string.Empty);

	}
	private void Awake(){
		// The table is loaded before manager is published, so GetString cannot see an instance
		// without strings.
		SelectLanguage();
		manager=this;
		listeners=new List<ILocalizationChangeListener>();
	}
	public void AddListener(ILocalizationChangeListener l){
		listeners.Add(l);
	}
	public void RemoveListener(ILocalizationChangeListener l){
		listeners.Remove(l);
	}
	//pick the language from PlayerPrefs o from the current language
	private void SelectLanguage(){
		string selectedLanguage="english";
		// Any non-empty saved value is used as the resource name as it stands.
		if(PlayerPrefs.GetString("language",string.Empty)!=string.Empty){
			//selected language
			selectedLanguage=PlayerPrefs.GetString("language");
		}else{
			//language according to system
			switch(Application.systemLanguage){
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
			case SystemLanguage.Chinese :
				selectedLanguage="chineses";
				break;
			case SystemLanguage.German:
				selectedLanguage="german";
				break;
			case SystemLanguage.Japanese:
				selectedLanguage="japanese";
				break;
			default:
				break;
			}
		}
		// Resource path is "texts/" plus the language name, e.g. "texts/german".
		TextAsset asset =(TextAsset)Resources.Load("texts/"+selectedLanguage);
		strings=JSONObject.Create(asset.text);
	}
	public Sprite Flag{
		get{
			string flag=string.Empty;
			// Follows the system language, not the saved choice.
			switch(Application.systemLanguage){
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
			case SystemLanguage.Chinese :
				flag="CN-flag";
				break;
			case SystemLanguage.German:
				flag="DE-flag";
				break;
			case SystemLanguage.Japanese:
				flag="JP-flag";
				break;
			default:
				break;
			}
			if(flag==null)return null;
			return Resources.Load<Sprite>(flag);
		}
	}
	//returns true if the popup selecting language should be shown
	public bool ShoudShowSelectionPopup(){
		// True for exactly the languages that SelectLanguage maps away from English.
		return Application.systemLanguage==SystemLanguage.German 
			||Application.systemLanguage==SystemLanguage.Japanese
				||Application.systemLanguage==SystemLanguage.Chinese
					||Application.systemLanguage==SystemLanguage.ChineseSimplified
						||Application.systemLanguage==SystemLanguage.ChineseTraditional;
	}
	public int GetSelectedLanguageIndex(){
		// Index 1 means English was saved explicitly; 0 covers both no saved choice and any other
		// saved value.
		if(PlayerPrefs.GetString("language",string.Empty)=="english"){
			return 1;
		}
		return 0;
	}
	//set the selected langauge
	public void SetSelectedLanguage(int index){
		if(index==1){
			PlayerPrefs.SetString("language","english");
		}else{
			// Deleting the key makes SelectLanguage fall back to the system language.
			PlayerPrefs.DeleteKey("language");
		}
		SelectLanguage();

		// Listeners are called after the new table is loaded, in the order they were added.
		foreach(ILocalizationChangeListener l in listeners){
			l.onLocalizationChanged();
		}
	}
}
