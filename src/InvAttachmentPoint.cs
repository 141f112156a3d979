using UnityEngine;

/// <summary>
/// Example script showing how an equipped item's prefab can be attached to a point on the character.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Create or destroy an attachment based on specified prefab.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Attaching the prefab that is already attached does nothing. A null prefab only removes
		// the current child.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null)
			{
				Destroy(mChild);
			}

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform ct = mChild.transform;
				ct.parent = t;
				// Local transform is reset after parenting so the child sits exactly on the
				// attachment point, whatever the prefab's own transform.
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
