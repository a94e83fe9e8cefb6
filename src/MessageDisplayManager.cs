/*
 * Shows short text messages through a fixed pool of MessageLabel instances, created once the
 * placement camera is available. Each DisplayMessage overload fills in defaults and calls the
 * five-argument version. That version applies the case mode, rejects a message whose position is
 * already held, and hands the message to the next label in round-robin order. A list holds the
 * messages still on screen, and a label's AnimationFinished event removes its message, which frees
 * that position. Callers get back the label slot and can pass it to StopMessageDisplay.
 */
using UnityEngine;
using System.Collections.Generic;
using ParkingGame.Gameplay;

public class MessageDisplayManager : MonoBehaviour
{
	public TextDisplayMode textDisplayMode;

	private float displayMessageDurationDefault = 0.5f;

	private float messageTextAnimationTimeDefault = 0.25f;

	public int messageElementPool = 10;

	public MessageLabel label;

	public MessageLabel[] labels;

	public enum TextDisplayMode
	{
		Normal,
		ForceUpper,
		ForceLower
	}
	
	public class Message
	{
		public Vector3 position;
		public int priority;
		public string text;
		public int index = 0;
		public Message()
		{
			this.priority = 1;
			this.position = Vector3.zero;
		}
	}
	
	private Camera guiCamera;
	private Vector3 defaultPosition;
	private int labelIndex = 0;
	private MessageBubble currentBubble;
	
	List<Message> messages = new List<Message>();

	public Vector3 DefaultPosition
	{
		get { return defaultPosition; }
	}

	private static MessageDisplayManager instance;
	public static MessageDisplayManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(MessageDisplayManager)) as MessageDisplayManager;
			}
			return instance;
		}
	}
	
	/// <summary>
	/// The camera may not exist yet, so Init can wait for CameraLoaded; until Init runs, labels is
	/// null and DisplayMessage cannot index it.
	/// </summary>
	void Start ()
	{
		if (PlacementManager.Instance.Cam != null)
		{
			Init();
		}
		else
		{
			PlacementManager.Instance.CameraLoaded+= HandleCameraLoaded;
		}
	}

    void OnDestroy()
	{
		PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
	}

    void HandleCameraLoaded ()
	{
		// Unsubscribing first makes Init run only once even if the event fires again.
		PlacementManager.Instance.CameraLoaded -= HandleCameraLoaded;
		Init();
	}

    void Init()
	{
		guiCamera = PlacementManager.Instance.Cam;
		// The default message spot takes the camera's x and y with this object's own z.
		defaultPosition = guiCamera.transform.position;
		defaultPosition.z = transform.position.z;

		// Labels must exist before HideAllIcons iterates them.
		InitializeLabelInstances();
		HideAllIcons();

		GameManager.Instance.GameFinished += HandleGameFinished;
		GameManager.Instance.LevelLoaded += HandleGameFinished;
	}
	
	private void HandleGameFinished()
	{
		foreach (MessageLabel label in labels)
		{
			label.StopAnimation();
		}
	}
	
	private void InitializeLabelInstances()
	{
		// Each slot gets its own copy of the label template, parented here, and reports back when
		// its animation ends.
		labels = new MessageLabel[messageElementPool];
		for (int index = 0; index < messageElementPool; index++)
		{
			labels[index] = Instantiate(label);
			labels[index].transform.parent = transform;
			labels[index].AnimationFinished += HandleAnimationFinished;
		}		
	}
	
	void HandleAnimationFinished (Message obj)
	{
		messages.Remove(obj);
	}
	
	void HideAllIcons()
	{
		foreach (MessageLabel label in labels)
		{
			label.HideAllIcons();
		}
	}
	
	public int DisplayMessage(string message)
	{	
		return DisplayMessage(message, defaultPosition);	
	}
	
	public int DisplayMessage(string message, float textAnimationTime, float duration)
	{	
		return DisplayMessage(message, MessageStyle.Default, defaultPosition, textAnimationTime, duration);
	}
	
	public int DisplayMessage(string message, Vector3 position)
	{	
		return DisplayMessage(message, MessageStyle.Default, position, messageTextAnimationTimeDefault, displayMessageDurationDefault);	
	}
	
	public int DisplayMessage(string message, MessageStyle style)
	{					
		return DisplayMessage(message, style, defaultPosition, messageTextAnimationTimeDefault, displayMessageDurationDefault);	
	}
	
	public int DisplayMessage(string message, MessageStyle style, Vector3 position)
	{	
		return DisplayMessage(message, style, position, messageTextAnimationTimeDefault, displayMessageDurationDefault);
	}
	
	public int DisplayMessage(string message, MessageStyle style, float textAnimationTime, float duration)
	{	
		return DisplayMessage(message, style, defaultPosition, textAnimationTime, duration);
	}
	
	public int DisplayMessage(string messageText, MessageStyle style, Vector3 position, float textAnimationTime, float duration)
	{
		Message newMessage = new Message();
		newMessage.position = position;
		
		switch (textDisplayMode)
		{
			case TextDisplayMode.Normal:	
				newMessage.text = messageText;
				break;
			case TextDisplayMode.ForceUpper:	
				newMessage.text = messageText.ToUpper();
				break;
			case TextDisplayMode.ForceLower:
				newMessage.text = messageText.ToLower();
				break;
			default:
				newMessage.text = messageText;
				break;
		}		
		// The message takes the next slot in turn. With a pool of 10, slots go 0..9 and then wrap
		// to 0, so the returned id names a slot that may later belong to a newer message.
		newMessage.index = labelIndex;		
		
		Message overLap = GetMessageInPosition(position);
		if (overLap != null)
		{
			// Every Message starts with priority 1, so a position still held by an earlier message
			// blocks the new one and -1 is returned.
			if (overLap.priority >= newMessage.priority)
				return -1;
			else
				labels[newMessage.index].StopAnimation();
		}
		
		messages.Add(newMessage);
		
		MessageLabel messageLabel = labels[labelIndex];
		// Stopping the reused label raises AnimationFinished for the message it last held, which
		// drops that message from the list.
		messageLabel.StopAnimation();
		
		messageLabel.ApplyStyle(style);
		messageLabel.StartAnimation(duration, textAnimationTime, newMessage);
		
		int returnValue = labelIndex;
		labelIndex = (labelIndex + 1) % (messageElementPool);
		
		return returnValue;
	}
	
	public void StopMessageDisplay(int messageId)
	{
		// Out-of-range ids are ignored, including the -1 returned for a rejected message.
		if (messageId >= 0 && messageId < labels.Length)
		{
			labels[messageId].StopAnimation();
		}
	}
	
	 
	private Message GetMessageInPosition(Vector3 position)
	{
		foreach (Message message in messages)
		{
			// Unity's Vector3 == treats nearly equal vectors as equal, so tiny offsets still count
			// as the same position.
			if (message.position == position) return message;
		}
		return null;
	}
}
