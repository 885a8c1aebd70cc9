/// <summary>
/// Two int-backed map layouts; FISH_MAP_RANDOM is zero and the default.
/// </summary>
public enum FishMapType : int
{
	FISH_MAP_RANDOM = 0,
	FISH_MAP_MATRIX
}
