/*
 * Public method that destroys the GameObject this component is attached to.
 */
using UnityEngine;

public class DestroySelf : MonoBehaviour
{
	public void SelfDestroy()
	{
		Destroy(gameObject);
	}
}
