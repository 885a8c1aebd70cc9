/*
 * Holds two SMS syntax strings and a number, all empty by default.
 */
using System;
using UnityEngine;

[Serializable]
public class SMSModel
{
    [SerializeField]
    public string syntax1 = String.Empty;
    [SerializeField]
    public string syntax2 = String.Empty;
    [SerializeField]
    public string number = String.Empty;
}
