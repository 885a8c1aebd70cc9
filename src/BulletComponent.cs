/// <summary>
/// Holds a bullet's damage, id, price and type, each read and written through get/set pairs without
/// checks. Damage and bullet type start at 1, and id and price start at zero.
/// </summary>
public class BulletComponent
{
    private int damage;
    private int id;
    private float price;
    protected int bulletType = 1;

    public BulletComponent()
    {
        damage = 1;
    }

    public int GetDamage()
    {
        return damage;
    }

    public void SetDamage(int damage)
    {
        this.damage = damage;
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

    public int GetBulletType()
    {
        return bulletType;
    }

    public void SetBulletType(int bulletType)
    {
        this.bulletType = bulletType;
    }
}
