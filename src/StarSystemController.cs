/*
 * Hides the first three stars; with dontAnimate, it leaves them shown and stops their animators
 * instead. GoToStarTrigger then switches on n of them after a 0.5 second wait, one every half
 * second. stars must hold at least three entries, and n must be at most its length.
 */
using UnityEngine;
using System.Collections;

public class StarSystemController : MonoBehaviour
{
    public AudioClip[] StarShowUpClips;
    [SerializeField]
    private GameObject[] stars;
    
    public bool dontAnimate;

    private GameObject[] starSprites;
	// Use this for initialization
	void Awake () {
        for (int i = 0; i < 3; i++)
        {
            if (dontAnimate)
            {
                stars[i].GetComponent<Animator>().enabled = false;
            }
            else
            {
                stars[i].SetActive(false);
            }
        }
	}

    public void GoToStarTrigger(int n)
    {
        StartCoroutine(GoToStar(n));
    }

    private IEnumerator GoToStar(int n)
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < n; i++)
        {
            stars[i].SetActive(true);
            if (i < StarShowUpClips.Length && StarShowUpClips[i] != null)
            {
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
