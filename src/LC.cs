/// <summary>
/// Static helpers: Label returns localized text, Common returns input unchanged.
/// </summary>
public class LC
{
    public static string Label(string labelKey)
    {
        return MyLocalize.Get(labelKey);
    }

    public static string Common(string labelValue)
    {
        return labelValue;
    }
}
