// Stand-in for the UIWidgets samples' ListViewImagesComponent: shows the picture at an item's address in its
// Image, sized by the item's height. Nothing is drawn here, so the picture is a sprite named by its address.
using UnityEngine;
using UnityEngine.UI;

namespace UIWidgetsSamples
{
    public class ListViewImagesItem
    {
        public string Url;
        public float Height;
    }

    public class ListViewImagesComponent : MonoBehaviour
    {
        public Image Image;

        public void SetData(ListViewImagesItem item)
        {
            Image.sprite = new Sprite { name = item.Url };
            ((RectTransform)Image.transform).sizeDelta = new Vector2(item.Height, item.Height);
        }
    }
}
