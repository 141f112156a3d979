using UnityEngine;

/// <summary>
/// Base class for data obects
/// </summary>
public abstract class GameDatabase : ScriptableObject
{
    /// <summary>
    /// base constructor
    /// </summary>
    protected GameDatabase() { }
}
