using System;

//Margin can be marginTop, marginBottom, marginLeft or marginRight
[System.Serializable]
public class Margin
{
	public float marginTop;
	public float marginBottom;
	public float marginLeft;
	public float marginRight;
}
