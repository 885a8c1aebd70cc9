/// <summary>
/// Two int-backed values, TopToBot being zero and therefore the default.
/// </summary>
public enum Angle : int
{
	TopToBot = 0,
	LeftToRight
}
