/// <summary>
/// A platform's native dialog, as PlatformDialog drives it (AndroidDialog, iOSDialog).
/// </summary>
public interface IDialogInterface {
	void Show(string title,string message,PlatformDialog.Type buttonType);
	void SetButtonLabel(string positive,string negative);
}
