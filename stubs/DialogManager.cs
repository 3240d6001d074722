// Stand-in for the native dialog plugin (DialogManager): a dialog is printed and answered at once with its
// decide button (the callback gets true).
using System;

public class DialogManager
{
	public static DialogManager Instance { get; } = new DialogManager();

	string decideLabel = "OK", cancelLabel = "Cancel";
	int lastId;

	// the close label is for dialogs without a choice, which the game never shows
	public void SetLabel(string decide, string cancel, string close)
	{
		decideLabel = decide;
		cancelLabel = cancel;
	}

	public int ShowSubmitDialog(string message, Action<bool> del)
	{
		Console.WriteLine("Dialog: " + message + " [" + decideLabel + "/" + cancelLabel + "] -> " + decideLabel);
		del?.Invoke(true);
		return ++lastId;
	}
}
