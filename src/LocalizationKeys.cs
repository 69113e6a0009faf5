/// <summary>
/// Keys of the dialog button texts for LocalizationManager.GetText, which returns the key itself
/// where the language has no text for it.
/// </summary>
public static class LocalizationKeys
{
	public const string Common_Dialog_Yes = "common.dialog.yes";
	public const string Common_Dialog_No = "common.dialog.no";
	public const string Common_Dialog_Ok = "common.dialog.ok";
	public const string Common_Dialog_Retry = "common.dialog.retry";
}
