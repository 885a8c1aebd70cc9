
/// <summary>
/// Empty class with only a default constructor; it holds no data.
/// </summary>
public class MsgOfflineModel
{
	public MsgOfflineModel ()
	{
	}
}
