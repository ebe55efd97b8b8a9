// Native dialog stand-in: the device's dialog is not rebuilt. It prints the title, the message and
// the labels, reads the answer from standard input and calls back true when it is the yes label.
using System;

public class DialogManager
{
    public static readonly DialogManager Instance = new DialogManager();
    string yes = "Yes", no = "No";

    public void SetLabel(string yes, string no, string close)
    {
        this.yes = yes;
        this.no = no;
    }

    public void ShowSelectDialog(string title, string message, Action<bool> callback)
    {
        Console.WriteLine($"{title}: {message} [{yes}/{no}]");
        string answer = Console.ReadLine();
        callback(answer != null && answer.Trim() == yes);
    }
}
