using UnityEngine;
public class ItemStateLoader : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public static float GetElectricTimeLife()
    {
        return 3f;
    }
}
