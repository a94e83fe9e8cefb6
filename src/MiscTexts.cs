/*
 * Share message and mail title, both built from Application.productName when the class first
 * initializes.
 */
using UnityEngine;

public static class MiscTexts
{
	public static string socialShareMessage = "I'm playing " + Application.productName + ". Can you park better than me?";
	public static string socialMailTitle = Application.productName;
}
