using UnityEngine;

/// <summary>
/// Marks the end screen's coin reward panel; DoubleCoins keeps a reference to it.
/// </summary>
public class ShowCurrencyRewardAtEndScreen : MonoBehaviour
{
}
