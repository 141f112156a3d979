/*
 * Sets each star texture once, at Start: the first StarsAchieved slots get StarObtained and the
 * rest get StarMissing. Nothing changes unless both textures are assigned.
 */
using UnityEngine;

public class StarsLogic : MonoBehaviour {

    public int StarsAchieved;

    public UITexture[] stars;

    public Texture StarObtained;

    public Texture StarMissing;

	void Start ()
    {
        if (StarObtained != null && StarMissing != null)
        {
            // The index is 1-based. With 3 stars and StarsAchieved 2, slots 1 and 2 are obtained
            // and slot 3 is missing; 0 or less marks all missing, and 3 or more marks all
            // obtained.
            for (int i = 1; i <= stars.Length; i++)
            {
                if (i <= StarsAchieved)
                {
                    stars[i - 1].mainTexture = StarObtained;
                }
                else
                {
                    stars[i - 1].mainTexture = StarMissing;
                }
            }
        }
	}
}
