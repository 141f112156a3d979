/*
 * Fills in and shows the end-of-level screen: the fill ratio, the score, the active player's
 * character and the bonus. Any player name other than Monica shows Cebola.
 */
using UnityEngine;

public class VictoryScreen : MonoBehaviour
{
	[SerializeField]
    private GameObject Monica, Cebola;
    [SerializeField]
    private GameObject bonus;
	[SerializeField]
	private GameObject fireworks;
	[SerializeField]
    private UIProgressBar bar;
    [SerializeField]
    private UILabel barValue;
    [SerializeField]
    private UILabel scoreValue;

	public void setVictoryScreeen(float value, int totalScore, bool bonusVictory)
    {
        gameObject.SetActive(true);
		
        bar.value = value;
        if (string.Equals(Manifesto.Manager.GameManager.Instance.Player, "Monica"))
        {
            Monica.SetActive(true);
            Cebola.SetActive(false);
        }
        else
        {
            Monica.SetActive(false);
            Cebola.SetActive(true);
        }

        scoreValue.text = totalScore.ToString();
        // The percent is truncated, e.g. 0.756 becomes 75 %.
        barValue.text = ((int)(value * 100)).ToString() + " %";


        //bonus
        if (bonusVictory)
        {
            bonus.SetActive(true);

            // Fireworks are optional; the bonus object is shown either way.
            if (fireworks != null)
                fireworks.GetComponent<Animator>().SetTrigger("Fireworks");
        }
        else
        {
            bonus.SetActive(false);
        }
	}

	// Use this for initialization
	void Start () {
	    
	}

	// Update is called once per frame
	void Update () {
	    
	}
}
