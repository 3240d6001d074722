// Stand-in for the native dialog plugin (DialogManager): a dialog is printed and answered at once with its
// decide button (the callback gets true).
using System;

public class DialogManager
{
	public static DialogManager Instance { get; } = new DialogManager();

	string decideLabel = "OK", cancelLabel = "Cancel", closeLabel = "Close";
	int lastId;

	public void SetLabel(string decide, string cancel, string close)
	{
		decideLabel = decide;
		cancelLabel = cancel;
		closeLabel = close;
	}

	public int ShowSubmitDialog(string message, Action<bool> del) => ShowSubmitDialog(null, message, del);
	public int ShowSubmitDialog(string title, string message, Action<bool> del)
	{
		Console.WriteLine("Dialog: " + (title == null ? "" : title + ": ") + message + " [" + decideLabel + "/" + cancelLabel + "] -> " + decideLabel);
		del?.Invoke(true);
		return ++lastId;
	}
}
