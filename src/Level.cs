/// <summary>
/// Stores a single float money value behind a getter and a setter.
/// </summary>
public class Level
{
	private float money;

	public Level ()
	{
	}

	public float GetMoney ()
	{
		return money;
	}

	public void SetMoney (float money)
	{
		this.money = money;
	}
}
