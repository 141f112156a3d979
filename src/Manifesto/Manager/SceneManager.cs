using UnityEngine;

namespace Manifesto.Manager
{
    /// <summary>
    /// Base for a scene's manager; once started, its object is the running scene.
    /// </summary>
    public class SceneManager : MonoBehaviour
    {
        public virtual void Start()
        {
            GameManager.Instance.CurrentScene = gameObject;
        }
    }
}
