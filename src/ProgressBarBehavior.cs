/*
 * One chapter's bar in the goals popup: it shows points, stars, a lock state and a fill that grows
 * as done activities are added. Callers use reset, then setScore, setStars, Initialize with the
 * activity total and positiveFeedback with the done count. handleUnlockAnimation sets the lock
 * state on its own. A full bar starts the bonus star and fireworks once; a partial one flashes the
 * bar.
 */
using UnityEngine;
using System.Collections;

public class ProgressBarBehavior : MonoBehaviour
{
    public GameObject bonusStar;

	public GameObject fireworks;
	public UITexture bar;
	public UILabel label;
    public StarsLogic stars;
    public GameObject playElm;
    public GameObject blockedElm;
    public GameObject unlockElm;
    public UILabel chapNumb;

    /// <summary>
    /// Running sum of done activities added by positiveFeedback; only reset sets it back to 0, and
    /// Initialize does not.
    /// </summary>
    public int value;
    private int totalPoints;

    private bool bonusActive;
    private bool animationRunning;

    private int score;
    private int chap;

    public bool BonusActive
    {
        get
        {
            return this.bonusActive;
        }
        set
        {
            this.bonusActive = value;
        }
    }

    private bool activeBar = true;

    public bool Active
    {
        get
        {
            return this.activeBar;
        }
        set
        {
            this.activeBar = value;
        }
    }

    /// <summary>
    /// 0 locks the chapter and disables the parent button. 1 enables the button and plays the
    /// unlock sequence. Any other value shows the chapter unlocked at once.
    /// </summary>
    public void handleUnlockAnimation(int value)
    {
        if (value == 0) {
            this.blockedElm.SetActive(true);
            this.playElm.SetActive(false);
            this.bar.color = Color.gray;
			this.blockedElm.GetComponent<UITexture>().color = Color.gray;
			transform.parent.GetComponent<UIButton>().enabled = false;
        } else if (value == 1) {
            this.bar.color = Color.white;
            this.blockedElm.SetActive(true);
            this.playElm.SetActive(false);
            StartCoroutine(waitUnlockAnimation());
			transform.parent.GetComponent<UIButton>().enabled = true;
        } else {
            this.bar.color = Color.white;
            this.blockedElm.SetActive(false);
            this.playElm.SetActive(true);
			transform.parent.GetComponent<UIButton>().enabled = true;
        }
    }

    /// <summary>
    /// The lock stays for 1 second, then the unlock animator runs, and the play element appears 0.8
    /// seconds later.
    /// </summary>
    public IEnumerator waitUnlockAnimation() {
        yield return new WaitForSeconds(1f);
        this.blockedElm.SetActive(false);
        this.unlockElm.SetActive(true);
        this.unlockElm.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(0.8f);
        this.playElm.SetActive(true);
    }
    
    public void setScore(int score)
    {
        label.text = score.ToString() + " PTS";
        this.score = score;
    }

    public int getScore()
    {
        return this.score;
    }

    public void setStars(int stars)
    {
        this.stars.StarsAchieved = stars;
    }

    public int getStars()
    {
        return this.stars.StarsAchieved;
    }

    /// <summary>
    /// Only stores the fill denominator; the bar itself does not change.
    /// </summary>
    public void Initialize(int totalPoints)
    {
        this.totalPoints = totalPoints;
    }

    public void setChap(int value) {
        this.chap = value;
        this.chapNumb.text = this.chap.ToString();
    }
	
    /// <summary>
    /// Clears the total, the running value and the bonus, so positiveFeedback starts counting from
    /// zero again.
    /// </summary>
    public void reset()
    {
        totalPoints = 0;
        value = 0;
        bonusActive = false;
        animationRunning = false;
        GetComponent<UIProgressBar>().value = 0;
    }
    
    /// <summary>
    /// Lights the bonus star's second child and flashes the bar yellow and white in 0.2 second
    /// steps.
    /// </summary>
    IEnumerator barAnimation()
    {
        bonusStar.transform.GetChild(1).gameObject.SetActive(true);
        bonusStar.GetComponent<Animator>().SetTrigger("Star01");
		this.bar.color = Color.yellow;
		yield return new WaitForSeconds(0.2f);
		this.bar.color = Color.white;
		yield return new WaitForSeconds(0.2f);
		this.bar.color = Color.yellow;
        bonusStar.transform.GetChild(1).gameObject.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		this.bar.color = Color.white;
    }

    public void positiveFeedback(int value)
    {
        // Adds to the existing value: with totalPoints 10, calls with 4 and then 6 give fills of
        // 0.4 and 1.0. With totalPoints 0 and value 0, the fill is NaN, which is not 1, so the bar
        // flashes.
        this.value = this.value + value;
        GetComponent<UIProgressBar>().value = (float)this.value / (float)totalPoints;
        if (GetComponent<UIProgressBar>().value == 1)
        {
            //star animation and bonus
            if (bonusStar != null)
            {
                bonusActive = true;
                // animationRunning keeps repeated full calls from starting the bonus again until
                // reset.
                if (!animationRunning) StartCoroutine(animationControlBonus());
                animationRunning = true;
            }
        }
        else
        {
            // Once the bonus is on, partial values no longer flash the bar.
            if (bonusStar != null && !bonusActive)
                StartCoroutine(barAnimation());
        }

    }

    IEnumerator animationControlBonus()
    {
        bonusStar.GetComponent<Animator>().SetTrigger("Star02");
		yield return new WaitForSeconds(.5f);
		fireworks.GetComponent<Animator>().SetTrigger("Fireworks");
    }

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
