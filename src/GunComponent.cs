/// <summary>
/// Holds a gun's level, id, price and bullets per shot through get/set pairs. It also has an
/// isActive flag that starts true and its own BulletComponent created with default values. Bullets
/// per shot starts at 1, and level, id and price start at zero.
/// </summary>
public class GunComponent
{
    private int level;

    private int id;
    private float price;
    private int numberBullet = 1;
    public bool isActive = true;

    public BulletComponent bullet = new BulletComponent();

    public GunComponent()
    {

    }

    public int GetLevel()
    {
        return level;
    }

    public void SetLevel(int level)
    {
        this.level = level;
    }

    public int GetId()
    {
        return id;
    }

    public void SetId(int id)
    {
        this.id = id;
    }

    public float GetPrice()
    {
        return price;
    }

    public void SetPrice(float price)
    {
        this.price = price;
    }

    public int GetNumberBullet()
    {
        return numberBullet;
    }

    public void SetNumberBullet(int numberBullet)
    {
        this.numberBullet = numberBullet;
    }
}
