/*
 * Enumerates the two outcomes a dialog can end with.
 */
namespace MediaAssistant.Controls.Dialog {
    public enum DialogResult {
        Ok = 0,
        Cancel = 1
    }
}
