/*
 * Loads localization packages and looks up translated strings by id, reporting success.
 */
using UnityEngine;

public interface ILocalizationManager
{
	bool UsedInTheWholeGame { get; }

	GameObject GameObject { get; }

	void LoadPackage(UnityLocalizationPackage package);

	bool GetString(string id, out string locString);

	void LoadLocalizatedTexts();
}
