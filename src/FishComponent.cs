/*
 * Holds one fish's state: health, velocity, base price, accumulated price, a v value and a
 * lifetime clock, plus attached FishModel data. IsReadyToKill is the only method that advances the
 * clock. The other members are plain get/set pairs.
 */
using UnityEngine;

public class FishComponent
{
    protected int blood;
    protected Vector3 velocity;
    protected int basePrice;
    protected float price;
    protected float v;
    protected float timeLife;
    protected float time;
    protected FishModel fishData;
    /// <summary>
    /// Defaults are blood 3, base price 10, price 0, lifetime 1 and clock 0. v stays 0 and fishData
    /// stays null until set.
    /// </summary>
    public FishComponent()
    {
        blood = 3;
        velocity = new Vector3(0f, 0f, 0f);
        basePrice = 10;
        price = 0;
        time = 0;
        timeLife = 1;
    }

    public void setFishData(FishModel fish)
    {
        this.fishData = fish;
    }

    public FishModel getFishData()
    {
        return fishData;
    }

    /// <summary>
    /// Each call adds dt before comparing, so calling it is what makes time pass. With timeLife 1
    /// and dt 0.25, the fourth call returns true. Later calls keep returning true because the clock
    /// is never reset.
    /// </summary>
    public bool IsReadyToKill(float dt)
    {
        time += dt;
        return time >= timeLife;
    }

    public float GetTimeLife()
    {
        return timeLife;
    }

    public void SetTimeLife(float timeLife)
    {
        this.timeLife = timeLife;
    }

    public void SetBlood(int blood)
    {
        this.blood = blood;
    }

    public int GetBlood()
    {
        return blood;
    }

    public void SetVelocity(Vector3 velocity)
    {
        this.velocity = velocity;
    }

    public Vector3 GetVelocity()
    {
        return velocity;
    }

    public void SetBasePrice(int basePrice)
    {
        this.basePrice = basePrice;
    }

    public int GetBasePrice()
    {
        return basePrice;
    }

    /// <summary>
    /// Adds to the accumulated price, not to basePrice; the int is widened to float.
    /// </summary>
    public void AddMorePriceValue(int value)
    {
        price += value;
    }

    public float GetPrice()
    {
        return price;
    }

    public void SetPrice(float price)
    {
        this.price = price;
    }

    public float GetV()
    {
        return v;
    }

    public void SetV(float v)
    {
        this.v = v;
    }
}
