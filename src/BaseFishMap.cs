using UnityEngine;

/// <summary>
/// A level's fish map, as GameScenario.GetNextLevel adds it to the table's controller.
/// </summary>
public class BaseFishMap : MonoBehaviour
{
}
