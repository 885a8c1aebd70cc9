/*
 * A Unity component holding one news item, filled from the keys "7", "a", "b" and "h". content is
 * not set by pasterData.
 */
using System;
using UnityEngine;

public class NewsModel : MonoBehaviour
{
	public int idNews;
	public string title = string.Empty;
	public string time = string.Empty;
	public bool isNew;
	public string content = string.Empty;

	public NewsModel ()
	{
	}

	public void pasterData (System.Collections.IDictionary respone)
	{
		if (respone ["7"] != null) {
			idNews = int.Parse (respone ["7"].ToString ());
		}

		if (respone ["a"] != null) {
			title = respone ["a"].ToString ();
		}

		if (respone ["b"] != null) {
			time = respone ["b"].ToString ();
		}

		if (respone ["h"] != null) {
			// isNew is true only when "h" parses to 1. Missing keys keep the current values.
			isNew = Int16.Parse (respone ["h"].ToString ()) == 1;
		}
	}
}
