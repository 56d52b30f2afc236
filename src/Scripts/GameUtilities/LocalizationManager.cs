using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This script implements a localization manager as Scriptable objects, allowing editing this from unity editor and get serialization support in
/// Inspector. 
/// </summary>
public class LocalizationManager : MonoBehaviour, ILocalizationManager
{
    [SerializeField]
    private UnityLocalizationPackage[] localizationPackages;
    [SerializeField]
    private bool usedInTheWholeGame;
    private Dictionary<string, string> localizatedTexts = new Dictionary<string, string>(); 


    public bool UsedInTheWholeGame { get { return usedInTheWholeGame; } }

    public GameObject GameObject { get { return gameObject; } }

    /// <summary>
    /// Texts are loaded before this manager is registered, so GameManager never gets an empty
    /// table. GameManager.Instance must be available during Awake.
    /// </summary>
    void Awake()
    {
        if (usedInTheWholeGame)
        {
            DontDestroyOnLoad(transform.gameObject);
        }
        
        LoadLocalizatedTexts();

        GameManager.Instance.SetLocalizationManager(this);
    }

	/// <summary>
	/// Dictionary.Add throws on a duplicate or null ID. This applies across all packages loaded for
	/// one language.
	/// </summary>
	public void LoadPackage(UnityLocalizationPackage package)
	{
		foreach (LocalizationPhrase phrase in package.Phrases)
		{
			localizatedTexts.Add(phrase.ID, phrase.Phrase);
		}
	}

    /// <summary>
    /// Returns the localized text for this element
    /// </summary>
    /// <param name="id">The phrase id</param>
    /// <param name="locString">The localizaded string</param>
    public bool GetString(string id, out string locString)
    {
        return localizatedTexts.TryGetValue(id, out locString);
    }

    /// <summary>
    /// Cleared first so no entries from a previous language remain. Only packages whose Language
    /// equals CurrentLanguage are loaded. Call this again after a language change.
    /// </summary>
    public void LoadLocalizatedTexts()
    {
        // Clear phrases
        localizatedTexts.Clear();
        
        for (int i = 0; i < localizationPackages.Length; ++i)
        {
            // Check if the package contains the current language
            if (localizationPackages[i].Language == GameManager.Instance.CurrentLanguage)
            {
                LoadPackage(localizationPackages[i]);
            }
        }
    }
}
