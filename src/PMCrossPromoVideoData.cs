/*
 * Serializable video creative settings: chance, URL, duration, exit time and loop.
 */
using UnityEngine;
using System;

[Serializable]
public class PMCrossPromoVideoData
{
	public float chance;
	public string videoURL;
	public int videoDuration;
	public int videoExitTime;
	public string loop;
}
