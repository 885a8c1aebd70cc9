/// <summary>
/// A row of the lucky-spin history: when (a date text), who, and the prize's name.
/// </summary>
public class ItemSpinHistoryModel
{
    public string date = string.Empty;
    public string userName = string.Empty;
    public string name = string.Empty;
}
