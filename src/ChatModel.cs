/// <summary>
/// One chat line at a table: who said it and what (an emoticon's name or a text).
/// </summary>
public class ChatModel
{
	public int uid;
	public string userName = string.Empty;
	public string msg = string.Empty;
}
