using UnityEngine;

[System.Serializable]
public class Person
{
	public string name;
    public string info;

}

/// <summary>
/// [Serializable] lets Unity serialize these fields, including the GoupesPerson array.
/// </summary>
[System.Serializable]
public class Persons
{
	public Person[] GoupesPerson;
}

public class TestNetwork : MonoBehaviour
{
}
