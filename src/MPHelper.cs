/*
 * Static helpers used across the game: logging that only runs when isDebug is set, money and time
 * formatting, a screen scale against a 960×640 reference, avatar URL building, an email format
 * check and random codes.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Linq;
using System;

public class MPHelper : MonoBehaviour
{

	/// <summary>
	/// Holds the vi-VN culture; FormatSignedMoney and FormatUnsignedMoney use its currency format
	/// with the "đ" or "₫" symbol removed.
	/// </summary>
	public static System.Globalization.CultureInfo viCul = new System.Globalization.CultureInfo ("vi-VN");
	public static bool isDebug = false;
	public static float gameScale = 0;
	private static System.Random random = new System.Random ();
	
	public static void DebugLog (string text)
	{
		if (isDebug) {
            Debug.Log (text);
		}		
	}
	
	public static string FormatMoney (double num)
	{
		// Values from 100000 to 999999 are divided by 1000 and formatted again, so 250000 becomes
		// "250K". Values of a million or more get one optional decimal, so 2500000 becomes "2.5M".
		// Anything smaller, negatives included, gets group separators.
		if (num >= 100000 && num < 1000000) {
			return FormatMoney (num / 1000) + "K";
		} else if (num >= 1000000) {
			return (num / 1000000).ToString ("0.#") + "M";
		} else {
			return num.ToString ("#,0");
		}
	}
	
	public static float getGameScale ()
	{
		// The smaller ratio wins so that the 960×640 layout fits the screen; 1920×1080 gives 2 and
		// 1.6875, so the result is 1.6875. The result is also stored in gameScale.
		float width = Screen.width / 960.0f;
		float height = Screen.height / 640.0f;
		if (width > height) {
			gameScale = height;
		} else {
			gameScale = width;
		}
		
		return gameScale;
	}	
	
	public static string ForMatTimeCounter(int seconds)
		{
				TimeSpan t = new TimeSpan (0, 0, seconds);
				// Minutes do not wrap into hours, so 125 gives "2:05" and 3700 gives "61:40".
				return string.Format("{0}:{1:00}",(int)t.TotalMinutes,t.Seconds);
		}
	
	// the amount in the culture's currency format, its symbol removed
	static string Amount (double money)
	{
		// "C0" rounds to a whole amount before the symbol is stripped.
		return money.ToString ("C0", viCul).Replace ("đ", string.Empty).Replace ("₫", string.Empty).Trim ();
	}

	public static string FormatSignedMoney (double money)
	{
		if (money >= 0) {
			return '+' + Amount (money);
		} else {
			// A negative amount is formatted from its absolute value, after its sign.
			money = Math.Abs (money);
			return '-' + Amount (money);
		}
	}
	
	public static string FormatUnsignedMoney (double money)
	{
		if (money >= 0) {
			// The sign is dropped, so -5000 and 5000 format the same.
			return Amount (money);
		} else {
			money = Math.Abs (money);
			return Amount (money);
		}
	}
	
	public static string GetAvatarUrl (string Avatar)
	{
		string Avatarpath = string.Empty;
		
		// An avatar shorter than four characters is treated as a built-in avatar and gets ".jpg"
		// added. Longer values are used as an ID under UrlFBAvatar with "/picture?type=normal". A
		// null Avatar throws on Length.
		if (Avatar.Length < 4) {
			Avatarpath = BaseGameController.appConfig.gameConFig.UrlAvatar + Avatar + ".jpg";
        }
		else {
			Avatarpath = BaseGameController.appConfig.gameConFig.UrlFBAvatar + Avatar + "/picture?type=normal";
		}
		Debug.Log ("avatar URL :" + Avatarpath);
		return Avatarpath;
	}
	
	
	public static bool IsValidEmail (string strIn)
	{
		// Return true if strIn is in valid e-mail format.
		
		if (String.IsNullOrEmpty (strIn)) {
			return false;
		}
		
		// Any exception thrown by the match returns false instead of escaping.
		try {
			return Regex.IsMatch (strIn,
		                        @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
		                        @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
		                        RegexOptions.IgnoreCase);
		} catch (Exception) {
			
			return false;
		}
	}
	
	public static string RandomString (int length)
	{
		// Each character is picked on its own from 26 capital letters and 10 digits, using the
		// shared random generator. A length of 0 gives an empty string.
		return new string (Enumerable.Repeat ("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length)
		                  .Select (s => s [random.Next (s.Length)]).ToArray ());
	}

	public static string formatTime(int time)
	{
		var h = time/3600;
		var secondsPastHour = time%3600;
		var m = secondsPastHour/60;
		var s = secondsPastHour%60;
		// Hours are shown only when non-zero, so 3725 gives "01:02:05" and 125 gives "02:05".
		if(h>0)
		{

			return h.ToString("00")+":"+m.ToString("00")+":"+s.ToString("00");
		}
		else
		{
			return m.ToString("00")+":"+s.ToString("00");
		}
	}
}
