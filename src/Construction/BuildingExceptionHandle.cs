/*
 * Reports a building system error: stops the running guide, shows a warning dialog with a
 * localized message plus the exception's error code, and calls Reconnect from the dialog's
 * callback.
 */
using UnityEngine;

namespace Construction
{
    public class BuildingExceptionHandle
    {
        private static OnVoidHandler bay;
        public static void HandleException(building_exception e)
        {
            Guide.GuideManager.Stop();

            string text = I2.Loc.ScriptLocalization.Get("NormalError/BuildingSystemError") + e.Error_code;
            WarningWindow dialog = WarningWindow.GetDialog();
            dialog.ShowDialog(true, text, delegate()
            {
                Game.Instance.Reconnect();
            });
            dialog.BringToTop();
        }
    }
}
