/*
 * Spawns a feedback sprite at the parent's position and tints it to contrast with the parent's
 * colour.
 */
using UnityEngine;

public class CorrectAnswerFeedbackFactory : MonoBehaviour
{
	public GameObject goodFeedbackPrefab;

	public void OnPressCorrectAnswer(Transform parent)
	{
		GameObject goodFeedback = null;

		if(transform != null && goodFeedbackPrefab != null)
		{
			goodFeedback = Instantiate(goodFeedbackPrefab) as GameObject;
			goodFeedback.transform.position = parent.position;

			SpriteRenderer goodFeedbackRenderer = goodFeedback.GetComponent<SpriteRenderer>();

			if(goodFeedbackRenderer != null)
			{
				Color parentColor = ActivityUtil.GetColorFromGameObject(parent.gameObject);

				// Non-white colours are inverted per RGB component with alpha kept, so (0.2, 0.5,
				// 1) becomes (0.8, 0.5, 0); white gets a random colour instead.
				if(parentColor != Color.white)
				{
					//Color reversed
					for(int i = 0; i < 3; ++i)
					{
						parentColor[i] = 1.0f - parentColor[i];
					}
				}
				else
				{
					parentColor = ActivityUtil.RandomColor();
				}

				goodFeedbackRenderer.color = parentColor;
			}
		}
	}
}
