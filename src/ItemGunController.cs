/*
 * Holds one gun model. Activate sets its isActive flag and tints the sprite: white when active,
 * dark blue (0, 0, 71/255) when not.
 */
using UnityEngine;

public class ItemGunController : MonoBehaviour
{
    public GunComponent gunModel = new GunComponent();

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Activate(bool isActive)
    {
        gunModel.isActive = isActive;
        GetComponent<SpriteRenderer>().color = !isActive ? new Color(0, 0, 71 / 255f) : new Color(1, 1, 1);
    }

    private void OnMouseDown()
    {

    }
}
