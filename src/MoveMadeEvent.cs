using System;
using UnityEngine.Events;

/// <summary>
/// Raised by InputManager with the move the character just made.
/// </summary>
[Serializable]
public class MoveMadeEvent : UnityEvent<InputManager.MoveType>
{
}
