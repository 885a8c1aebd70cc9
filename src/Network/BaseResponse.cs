namespace Network.Model
{
	/// <summary>
	/// Base of the reply models.
	/// </summary>
	public class BaseResponse
	{
		public BaseResponse ()
		{
		}
	}
}
