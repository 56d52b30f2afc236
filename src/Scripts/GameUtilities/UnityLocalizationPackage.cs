using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This structure contains the localization id and the localizated string
/// </summary>
[System.Serializable]
public class LocalizationPhrase
{
	[HideInInspector]
	public string ID = string.Empty;
	[HideInInspector]
	public string Phrase = string.Empty;

	//Default constructor
	public LocalizationPhrase() { }

	// Constructor
	public LocalizationPhrase (string id, string phrase) 
	{
        ID = id;
        Phrase = phrase;
    }
}

/// <summary>
/// This script contains the localizated texts for the game. This will be an ScriptableObject to allow static localization package load set from Inspector.
/// This script will be executed in the editor allowing save and load the localization package.
/// </summary>
[ExecuteInEditMode]
public class UnityLocalizationPackage : ScriptableObject
{
    [HideInInspector]
    public string IDPackage;

    [HideInInspector]
    public SystemLanguage Language;

    /// <summary>
    /// Unity does not serialize a Dictionary, so this list is the persisted form. Texts is the
    /// runtime lookup built from it.
    /// </summary>
    [SerializeField, HideInInspector]
    private List<LocalizationPhrase> phrases = null;

    /// <summary>
    /// This dictionary store all textual phrases of the localization package
    /// </summary>
    public Dictionary<string, string> Texts = new Dictionary<string, string>();

	public List<LocalizationPhrase> Phrases
	{
		get
		{
			return phrases;
		}
	}

    /// <summary>
    /// Rebuilds Texts from the serialized list when the asset loads.
    /// </summary>
    void Awake()
    {
        LoadData();
    }

    /// <summary>
    /// A null list leaves Texts unchanged. Dictionary.Add throws on a duplicate or null ID.
    /// </summary>
    public void LoadData()
    {
        if (phrases != null)
        {
            // Clear texts
            Texts.Clear();

            // Iterate over phrases
            foreach (LocalizationPhrase lp in phrases)
            {
                Texts.Add(lp.ID, lp.Phrase);
            }
        }
    }

    /// <summary>
    /// Rewrites the list from Texts. The order follows the dictionary's enumeration.
    /// </summary>
    public void SaveData()
    {
        // Clear phrases
        if (phrases != null)
        {
            phrases.Clear();
        }
        else
        {
            phrases = new List<LocalizationPhrase>();
        }       

        // Iterate over texts
        string objString = string.Empty;
        foreach (string objID in Texts.Keys)
        {
            Texts.TryGetValue(objID, out objString);
            phrases.Add(new LocalizationPhrase(objID, objString));
        }
    }

    /// <summary>
    /// Keeps the caller's list by reference, so later changes to it affect this asset.
    /// </summary>
    public void SetData(List<LocalizationPhrase> textsPhrases)
    {
        phrases = textsPhrases;
        LoadData();
    }

    /// <summary>
    /// Keeps the caller's dictionary by reference, then rebuilds the list from it.
    /// </summary>
    public void SetData(Dictionary<string, string> texts)
    {
        Texts = texts;
        SaveData();
    }
}
