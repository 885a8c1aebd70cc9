/*
 * Holds two user-facing texts for refusing a gun for lack of money or level.
 */
using System;

public class GameConstants
{
    public const String NO_NOT_ENOUGHT_MONEY = "You are not enought money";
    public const String NO_LEVEL_LOW = "Your level is lower lever of this gun";

	public GameConstants ()
	{
	}
}
