/// <summary>
/// Number conversions for text read from terminals and settings.
/// </summary>
public static class NumberStatic
{
    /// <summary>
    /// The text as a whole number, or 0 when it is not one or is negative.
    /// </summary>
    public static int Convert_toPosInt(string text)
    {
        int value;
        if (text == null || !int.TryParse(text.Trim(), out value) || value < 0)
        {
            return 0;
        }
        return value;
    }
}
