using UnityEngine;

/// <summary>
/// A popup button's callback; it gets the button's object.
/// </summary>
public delegate void ClickDelegate(GameObject button);
