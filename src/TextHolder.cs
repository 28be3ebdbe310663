/*
 * Holds one mutable string, null until set and hidden from debugger variable views.
 */
using System.Diagnostics;

public sealed class TextHolder
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string text = null;

    public TextHolder()
    { }

    public string Text()
    {
        return text;
    }

    public void Text(string value)
    {
        text = value;
    }
}
