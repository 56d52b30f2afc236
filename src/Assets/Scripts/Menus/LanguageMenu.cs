/*
 * Lets the player pick English or Spanish for the interface, previewing the choice at once and
 * then keeping or reverting it. Start caches the two buttons and two toggles and wires their
 * events. ActivateWindow snapshots the current language and selects the matching toggle. Selecting
 * a toggle writes the language into GameManager's configuration, reloads localized text and
 * relabels the controls, so the menu switches language immediately. Accept makes the toggled
 * language the new snapshot and saves the configuration, while Cancel writes the snapshot back,
 * reloads text and returns to the previous window.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class LanguageMenu : AbstractMenuClass
{
	private BitButton btAccept;
	private BitButton btCancel;
	private BitToggle tgEnglish;
	private BitToggle tgSpanish;
	
	/// <summary>
	/// Language in force when the window opened or when Accept was last pressed. For example, open
	/// in English, toggle Spanish, press Cancel, and English is restored.
	/// </summary>
	private SystemLanguage BackupLanguage;
	
	public override void Start()
	{
		btAccept = transform.FindChild("btAccept").GetComponent<BitButton>();
		btCancel = transform.FindChild("btCancel").GetComponent<BitButton>();
		tgEnglish = transform.FindChild("groupLanguage/tgEnglish").GetComponent<BitToggle>();
		tgSpanish = transform.FindChild("groupLanguage/tgSpanish").GetComponent<BitToggle>();
		
		btAccept.MouseClick += new MouseClickEventHandler(btAccept_MouseClick);
		btCancel.MouseClick += new MouseClickEventHandler(btCancel_MouseClick);
		
		tgEnglish.ValueChanged += new ValueChangedEventHandler(tgEnglish_ValueChanged);
		tgSpanish.ValueChanged += new ValueChangedEventHandler(tgSpanish_ValueChanged);
		
		base.Start();
	}

	public override void ActivateWindow()
	{
		BackupLanguage = GameManager.Instance.GameConfiguration.Language;
		
		// Any language other than Spanish shows as English, and Accept then stores English for it.
		if(GameManager.Instance.GameConfiguration.Language == SystemLanguage.Spanish)
			tgSpanish.Value = true;
		else
			tgEnglish.Value = true;
		
		base.ActivateWindow();
	}
	
	private void btAccept_MouseClick(object sender, MouseEventArgs e)
	{
		if(tgSpanish.Value)
			GameManager.Instance.GameConfiguration.Language = SystemLanguage.Spanish;
		else
			GameManager.Instance.GameConfiguration.Language = SystemLanguage.English;
		// Moving the snapshot forward keeps a later Cancel from undoing a choice that was already
		// accepted.
		BackupLanguage = GameManager.Instance.GameConfiguration.Language;
		
		GameManager.Instance.SaveGameConfiguration();
	}
	
	private void btCancel_MouseClick(object sender, MouseEventArgs e)
	{
		GameManager.Instance.GameConfiguration.Language = BackupLanguage;
		GameManager.Instance.ReloadLocalizatedText();
		
		GoToReturnWindow();
	}
	
	/// <summary>
	/// Turning one toggle on turns the other off. Turning it off while the other is also off turns
	/// it back on, so one language of the pair stays selected.
	/// </summary>
	private void tgSpanish_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if(tgSpanish.Value)
		{
			tgEnglish.Value = false;
			
			GameManager.Instance.GameConfiguration.Language = SystemLanguage.Spanish;
			GameManager.Instance.ReloadLocalizatedText();
			LocalizeControls();
		}
		else if(tgEnglish.Value == false)
			tgSpanish.Value = true;
	}
	
	private void tgEnglish_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		if(tgEnglish.Value)
		{
			tgSpanish.Value = false;
			
			GameManager.Instance.GameConfiguration.Language = SystemLanguage.English;
			GameManager.Instance.ReloadLocalizatedText();
			LocalizeControls();
		}
		else if(tgSpanish.Value == false)
			tgEnglish.Value = true;
	}

	protected override void LocalizeControls ()
	{
		btAccept.Text = GameManager.Instance.GetLocalizedText("ACCEPT");
		btCancel.Text = GameManager.Instance.GetLocalizedText("CANCEL");
		transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("LANGUAGE_WORD");

		transform.FindChild("groupLanguage/lbLanguage").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText("LANGUAGE_WORD");
		tgSpanish.Text = GameManager.Instance.GetLocalizedText("SPANISH");
		tgEnglish.Text = GameManager.Instance.GetLocalizedText("ENGLISH");
	}
}
