using UnityEngine;

/// <summary>
/// Loads assets through Resources; null when nothing is at the path.
/// </summary>
public static class ResourcesUtil
{
    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }
}
