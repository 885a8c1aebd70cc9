/// <summary>
/// Four ranking kinds numbered one to four; zero matches none.
/// </summary>
public enum TopUserType
{
	TopMoney = 1,
	TopLevel,
	TopKillBoss,
	TopArena
}
