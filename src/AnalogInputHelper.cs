/*
 * Exposes InputControll's Value through a public setter so that AnalogBarController can push its
 * lever values.
 */
using UnityEngine;

public class AnalogInputHelper : InputControll
{
    public void SetValue(float value)
    {
        Value = value;
    }
}
