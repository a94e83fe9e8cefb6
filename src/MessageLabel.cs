/*
 * Animates one pooled message. StartAnimation places the text, and a coroutine then grows the
 * label from flat to full height, waits, shrinks it, hides it and raises AnimationFinished with
 * the message it was given. StopAnimation ends the display early but raises the same event, so the
 * owner learns of every finish either way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ParkingGame;
using ParkingGame.Gameplay;
using UnityEngine;

public class MessageLabel : MonoBehaviour
{
	public GameObject[] icons;
	private GameObject activeIcon;
	
	public TextMesh label;
	
	private TextMesh Label
    {
        get
        {
			if (label == null)
			{
				label = GetComponent<TextMesh>();
			}
			return label;
		}
	}

    public event Action<MessageDisplayManager.Message> AnimationFinished;
	
	void Start()
	{
		GameManager.Instance.GameFinished += HandleGameOver;
	}

    public void HideAllIcons()
	{
		foreach (GameObject icon in icons)
		{
			icon.SetActive(false);
		}
	}
	
	public void ApplyStyle(MessageStyle style)
	{
		// Only the icon part of the style is read here. A MessageIcon value indexes icons
		// directly, and an empty entry leaves no icon active.
		if (style.icon != MessageIcon.None && icons[(int)style.icon])
		{
			activeIcon = icons[(int)style.icon];
			activeIcon.SetActive(true);
		}
		else
		{
			activeIcon = null;
		}
	}
	
	private void SetIconPlacement()
	{
		if (activeIcon != null)
		{
			Vector3 position = activeIcon.transform.localPosition;
			activeIcon.transform.localPosition = position;
		}
	}
	
	IEnumerator DisplayMessageFor(object param)
	{
		// Both times arrive in one float array, animation time first, because the coroutine is
		// started by name with a single argument.
		var time = (float[])param;
		var animationTime = time[0];
		var duration = time[1];
		
		transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);

		yield return StartCoroutine(AnimationContainers.Animator.ScaleToRealTime(transform, Vector3.one, animationTime, Ease.EaseOutElastic));
		yield return StartCoroutine(Util.WaitForSecondsRealTime(duration));
		yield return StartCoroutine(AnimationContainers.Animator.ScaleToRealTime(transform, new Vector3(1.0f, 0.0f, 1.0f), animationTime, Ease.EaseInElastic));

		gameObject.GetComponent<Renderer>().enabled = false;
		HideAllIcons();
		
		OnAnimationFinished(message);
	}
	
	private void HandleGameOver()
	{
		label.GetComponent<MeshRenderer>().enabled = false;
	}
	
	/// <summary>
	/// Kept so that both the natural end and StopAnimation report the same Message object.
	/// </summary>
	MessageDisplayManager.Message message;
	public void StartAnimation(float duration, float animationTime, MessageDisplayManager.Message message)
	{
		this.message = message;
		Label.GetComponent<MeshRenderer>().enabled = true;
		transform.position = message.position;
		Label.text = message.text;
		SetIconPlacement();
		// StopAllCoroutines also halts the nested scale and wait coroutines of a previous message.
		StopAllCoroutines();
		StartCoroutine("DisplayMessageFor", new float[]{ animationTime, duration });
	}
	
	public void StopAnimation()
	{
		// The event fires before the coroutines stop, so the manager drops the message even when
		// it is cut short.
		OnAnimationFinished(message);
		StopAllCoroutines();
		label.GetComponent<MeshRenderer>().enabled = false;
		HideAllIcons();
	}

    void OnAnimationFinished(MessageDisplayManager.Message message)
    {
        if (AnimationFinished != null)
        {
            AnimationFinished(message);   
        }
    }
}
