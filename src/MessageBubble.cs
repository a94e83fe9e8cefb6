using UnityEngine;

/// <summary>
/// A speech-bubble message; MessageDisplayManager keeps a slot for the current one.
/// </summary>
public class MessageBubble : MonoBehaviour
{
}
