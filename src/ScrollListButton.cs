using UnityEngine;

/// <summary>
/// Marks an entry of a ScrollList. mGUI ignores its release below the list's bottom edge (y -3.8).
/// </summary>
public class ScrollListButton : MonoBehaviour
{
}
