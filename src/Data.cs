/*
 * Plain holder of string fields that is handed to GetStateFunc callbacks.
 */
using UnityEngine;

public class Data{

    public string id;

    public string state;

    public string timeInterval;

    public string totalClickTime;

    public string act;
}
