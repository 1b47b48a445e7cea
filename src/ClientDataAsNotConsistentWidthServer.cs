/// <summary>
/// Shows a reconnect dialog when client data disagrees with the server: a research error becomes a
/// localized message plus its error code, the guide is stopped, and confirming the warning dialog
/// calls Game.Instance.Reconnect.
/// </summary>
public class ClientDataAsNotConsistentWidthServer
{
    static public void HandleException(research_exception e)
    {
        // The error code is appended straight after the localized text, with no separator.
        HandleException(I2.Loc.ScriptLocalization.Get("NormalError/ResearchSystemError") + e.Error_code);
    }

    static public void HandleException(string err)
    {
        // Stops any running guide so it does not sit over the dialog.
        Guide.GuideManager.Stop();
        var dlg = WarningWindow.GetDialog();
        dlg.ShowDialog(true, err, () => Game.Instance.Reconnect());
        dlg.BringToTop();
    }
}
