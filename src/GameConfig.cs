using System.Collections.Generic;

/// <summary>
/// The game's own data: the guns, made once by Init (Home).
/// </summary>
public class GameConfig
{
	static GameConfig instance;
	public DataConfig dataConfig = new DataConfig ();

	public static GameConfig GetInstance ()
	{
		if (instance == null) {
			instance = new GameConfig ();
		}
		return instance;
	}

	/// <summary>
	/// Guns 1 to 6; each costs its value in MatchOfflineManager.GunValue a shot and fires its own bullet.
	/// </summary>
	public void Init ()
	{
		if (dataConfig.listGuns.Count > 0) {
			return;
		}
		int[] gunValue = MatchOfflineManager.getInstance ().GunValue;
		for (int i = 1; i <= gunValue.Length; i++) {
			GunComponent gun = new GunComponent ();
			gun.SetId (i);
			gun.SetLevel (i);
			gun.SetPrice (gunValue [i - 1]);
			gun.bullet.SetId (i);
			dataConfig.listGuns.Add (gun);
		}
	}
}

public class DataConfig
{
	public List<GunComponent> listGuns = new List<GunComponent> ();
}
