/// <summary>
/// Three card kinds numbered from one, so zero matches none.
/// </summary>
public enum CardType
{
	Viettel = 1,
	VinaPhone,
	MobiPhone
}
