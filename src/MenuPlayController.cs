/*
 * Toggles a radial menu each time the object is clicked. Opening activates each item and tweens it
 * out to a fixed offset. Closing tweens every item back to the origin and deactivates the list
 * when the tweens finish.
 */
using UnityEngine;

public class MenuPlayController : MonoBehaviour {


    [SerializeField]
    public GameObject[] listMenu;

    [SerializeField]
    public Canvas canvas;

    [SerializeField]
	public GameObject ModalTemplate;

    bool isShowMenu =false ;

    private void OnMouseDown()
    {
        showMenu();
    }

    public void showMenu()
    {
        isShowMenu = !isShowMenu;
        if (isShowMenu)
        {
            for (int i = 0; i < listMenu.Length; i++)
            {
                listMenu[i].SetActive(true);

                Vector3 posEnd = new Vector3(0, 0, 0);
                // Only the first four items get an offset; any further item tweens to the origin.
                switch (i)
                {
                    case 0:
                        posEnd.x = -0.5f;
                        posEnd.y = 1;
                        break;
                    case 1:
                        posEnd.x = -1;
                        posEnd.y = 0.4f;
                        break;
                    case 2:
                        posEnd.x = -1;
                        posEnd.y = -0.4f;
                        break;
                    case 3:
                        posEnd.x = -0.5f;
                        posEnd.y = -1;
                        break;
                }

                TweenPosition tPos = TweenPosition.Begin(listMenu[i], 0.25f, posEnd);
                // Clearing onFinished drops the hide callback left by a previous close, so items
                // tweening out aren't deactivated when they arrive.
                tPos.onFinished.Clear();
            }
        }
        else
        {
            for (int i = 0; i < listMenu.Length; i++)
            {

                Vector3 posEnd = new Vector3(0, 0, 0);
                TweenPosition tPos = TweenPosition.Begin(listMenu[i], 0.25f, posEnd);
                tPos.onFinished.Clear();
                // finishHideMenu runs once per finished tween, and each call deactivates the whole
                // list.
                EventDelegate.Add(tPos.onFinished, finishHideMenu);
            }
        }
    }

    void finishHideMenu()
    {
        foreach (GameObject item in listMenu)
        {
            item.SetActive(false);
        }
    }



}
