/*
 * Fills one news row with its title and time, and shows the new marker only when the item is
 * flagged as new.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsItemController : MonoBehaviour {

    [SerializeField]
    private Text lblTitle;

    [SerializeField]
    private Text lblTime;

    [SerializeField]
    private GameObject newsObj;

    public void SetNewsData(NewsModel newsData)
    {
        lblTitle.text = newsData.title;
        lblTime.text = newsData.time;
        newsObj.SetActive(newsData.isNew);
    }
}
