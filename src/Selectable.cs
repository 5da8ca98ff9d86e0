using UnityEngine;

/// <summary>
/// Marks a list entry: a press on it counts as a click (click sound) without the Clickable hold.
/// </summary>
public class Selectable : MonoBehaviour
{
}
