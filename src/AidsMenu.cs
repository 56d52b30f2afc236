/*
 * Aids options menu with one toggle for hint lines. Each activation loads the saved ShowHintLines
 * value into the toggle. Accept writes it back, saves the configuration and returns to the
 * previous window; Cancel returns without saving.
 */
using Bitverse.Unity.Gui;


public class AidsMenu : AbstractMenuClass
{
    private BitButton btAccept;
    private BitButton btCancel;
    private BitToggle tgShowHintLines;

    public override void Start()
    {
        // Controls are found and handlers attached before base.Start, so the fields are set for
        // anything the base class does on start.
        btAccept = transform.FindChild("btAccept").GetComponent<BitButton>();
        btCancel = transform.FindChild("btCancel").GetComponent<BitButton>();
        tgShowHintLines = transform.FindChild("tgShowHintLines").GetComponent<BitToggle>();

        btAccept.MouseClick += new MouseClickEventHandler(btAccept_MouseClick);
        btCancel.MouseClick += new MouseClickEventHandler(btCancel_MouseClick);

        base.Start();
    }

    public override void ActivateWindow()
    {
        // Reloading the toggle on every activation discards a change left over from a cancelled
        // visit.
        tgShowHintLines.Value = GameManager.Instance.GameConfiguration.ShowHintLines;

        base.ActivateWindow();
    }

    private void btAccept_MouseClick(object sender, MouseEventArgs e)
    {
        // The save follows the assignment, so the stored configuration matches the toggle when the
        // window closes.
        GameManager.Instance.GameConfiguration.ShowHintLines = tgShowHintLines.Value;
        GameManager.Instance.SaveGameConfiguration();

        GoToReturnWindow();
    }

    private void btCancel_MouseClick(object sender, MouseEventArgs e)
    {
        GoToReturnWindow();
    }

    protected override void LocalizeControls()
    {
        // Fixed keys replace the scene's text, instead of translating whatever text the controls
        // already hold.
        transform.FindChild("lbTitle").GetComponent<BitLabel>().Text = GameManager.Instance.GetLocalizedText( "AIDS" );
        btAccept.Text = GameManager.Instance.GetLocalizedText( "ACCEPT" );
        btCancel.Text = GameManager.Instance.GetLocalizedText( "CANCEL" );
        tgShowHintLines.Text = GameManager.Instance.GetLocalizedText( "SHOW_HINT_LINES" );
    }
}
