using UnityEngine;

/// <summary>
/// Holds no state, and both Unity callbacks here are empty.
/// </summary>
public class FishManagerController : MonoBehaviour
{

    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
}
