using UnityEngine;

public class ElectricScript : MonoBehaviour
{
    protected float timeLife;
    protected float time;

    // Use this for initialization
    void Start()
    {
        time = 0;
    }

    // Update is called once per frame
    void Update()
    {

        time += Time.deltaTime;

        // Destroyed once elapsed time exceeds timeLife. If SetTimeLife is never called, timeLife
        // is 0 and the object goes on the first frame with a positive delta.
        if (time > timeLife)
        {
            Destroy(gameObject);
        }
    }

    public void SetTimeLife(float timeLife)
    {
        this.timeLife = timeLife;
    }

}
