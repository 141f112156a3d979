/*
 * Builds a multiple-choice round from a ClickOnAnswerActivityInfo and scores presses on its
 * answers. Initialize fills any descriptive images into a preset layout, picks an answer-slot
 * layout by the total answer count, shuffles slot positions and answer order, then creates the
 * correct answers before the wrong ones. Each created AnswerBehaviour reports presses through
 * OnAnswerCallback into OnAnswerPressed, which scores the press, moves or removes the answer, and
 * calls Victory once every correct answer in the answers list has been answered. The
 * hasDescriptiveImage and hasLeftAnchor flags set during Initialize decide later where a pressed
 * correct answer is moved.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ClickOnAnswerActivity : BaseActivity
{
    /// <summary>
    /// Spawned at the position of a wrongly pressed answer as feedback; this class neither parents
    /// nor destroys it.
    /// </summary>
    public GameObject wrongPrefab;
    /// <summary>
    /// Its parent's first child is hidden when descriptive images are shown or when the first wrong
    /// answer is a sprite.
    /// </summary>
    public Transform descriptiveImageAnchor;
    
    /// <summary>
    /// Pressed correct answers are reparented here; its own position is used as the target only
    /// when there is no descriptive image and the left anchor is in use.
    /// </summary>
    public Transform correctAnswerWaypoint;
    /// <summary>
    /// Entries 0, 1 and 2 are the layouts for one (or any unlisted count), two and four descriptive
    /// images; each entry's direct children are the image slots.
    /// </summary>
    public List<GameObject> descriptiveImageAnchorList;
    /// <summary>
    /// Entries 0 to 3 are the 2-, 4-, 6- and 9-slot layouts used with the left anchor, entries 4 to
    /// 7 the same layouts used without it.
    /// </summary>
    public List<GameObject> positionAnchorPointsList;
    
    /// <summary>
    /// Answer slots for this round, sized by the chosen layout rather than by the number of answers
    /// created.
    /// </summary>
    private Transform[] positionAnchorPoints;
    private bool hasDescriptiveImage = false;
    /// <summary>
    /// Cleared in Initialize when the first wrong answer carries a sprite; together with
    /// hasDescriptiveImage it selects both the slot layouts and where a pressed correct answer
    /// goes.
    /// </summary>
    private bool hasLeftAnchor = true;


    /// <summary>
    /// Accepts only a single pressed answer that is an AnswerBehaviour; any other call is ignored.
    /// </summary>
    public override void OnAnswerCallback(params BaseAnswer[] behaviour)
    {
        if (behaviour.Length == 1)
        {
            AnswerBehaviour answer = behaviour[0] as AnswerBehaviour;
            if (answer != null)
            {
                OnAnswerPressed(answer);
            }
        }
    }


    public override void Initialize(ActivityInfo info)
    {
        Transform[] positionAnchors;
        
        // World positions gathered from the slot layout and drawn from at random so each slot gets
        // a distinct one.
        List<Vector3> positionAnchorsPoints = new List<Vector3>();
        List<Vector3> descriptiveAnchors = new List<Vector3>();

        // Default load sequence.
        base.Initialize(info);

        // Specialized activity initialization.
        ClickOnAnswerActivityInfo clickAnswerActivity = info as ClickOnAnswerActivityInfo;

        // Used first as the descriptive image index and later reused as the slot index.
        int counter = 0;
        questionText.text = clickAnswerActivity.title;
        AdjustQuestionTitleSize(questionText);

        #region Load Descriptive Image
         
        if (clickAnswerActivity.descriptiveImages != null && clickAnswerActivity.descriptiveImages.Length > 0)
        {
            hasDescriptiveImage = true;
            // The same object is hidden again below when the first wrong answer is a sprite, so
            // either condition hides it.
            descriptiveImageAnchor.parent.GetChild(0).gameObject.SetActive(false);
            // Counts other than 2 and 4, such as 3, fall to the one-image layout; each child of
            // the chosen layout takes the next image by counter, so its child count must not
            // exceed the number of images.
            switch (clickAnswerActivity.descriptiveImages.Length)
            {
                case 1:
                default:
                    positionAnchors = GetChildrenTransforms(descriptiveImageAnchorList[0].transform).ToArray();
                    break;
                case 2:
                    positionAnchors = GetChildrenTransforms(descriptiveImageAnchorList[1].transform).ToArray();
                    break;
                case 4:
                    positionAnchors = GetChildrenTransforms(descriptiveImageAnchorList[2].transform).ToArray();
                    break;
            }

            foreach (Transform anchor in positionAnchors)
            {
                anchor.GetComponent<SpriteRenderer>().sprite = clickAnswerActivity.descriptiveImages[counter];

                float width = anchor.renderer.bounds.size.x;
                float height = anchor.renderer.bounds.size.y;
                float ratio = width / height;
                // Shrinks the image so its longer side is at most 4 world units while keeping its
                // aspect ratio; an 8 by 2 image has ratio 4 and width over 4, so its scale is
                // multiplied by 4/8 = 0.5 and it becomes 4 by 1. Smaller images are never
                // enlarged.
                if (ratio > 1 && width > 4)
                {
                    anchor.GetComponent<SpriteRenderer>().transform.localScale = anchor.GetComponent<SpriteRenderer>().transform.localScale * (4.0f / width);
                }
                else if (ratio <= 1 && height > 4)
                {
                    anchor.GetComponent<SpriteRenderer>().transform.localScale = anchor.GetComponent<SpriteRenderer>().transform.localScale * (4.0f / height);
                }
                counter++;
            }
        }

        // Reads the first wrong answer, so the wrong answer list must not be empty; a sprite there
        // switches to the layouts without the left anchor.
        if (clickAnswerActivity.wrongAnswers.ToArray()[0].sprite != null)
        {
            descriptiveImageAnchor.parent.GetChild(0).gameObject.SetActive(false);
            hasLeftAnchor = false;
        }
        
        #endregion

        #region Position Anchors setup

        if (!hasLeftAnchor)
        {
            // Totals other than 4, 6 and 9, including 5 or 7, use the two-slot layout, and the
            // caps below then drop the answers that get no slot.
            switch (clickAnswerActivity.correctAmount + clickAnswerActivity.wrongAmount)
            {
                case 2:
                case 3:
                default:
                    positionAnchorPoints = new Transform[2];
                    positionAnchors = positionAnchorPointsList[4].GetComponentsInChildren<Transform>();
                    break;
                case 4:
                    positionAnchorPoints = new Transform[4];
                    positionAnchors = positionAnchorPointsList[5].GetComponentsInChildren<Transform>();
                    break;
                case 6:
                    positionAnchorPoints = new Transform[6];
                    positionAnchors = positionAnchorPointsList[6].GetComponentsInChildren<Transform>();
                    break;
                case 9:
                    positionAnchorPoints = new Transform[9];
                    positionAnchors = positionAnchorPointsList[7].GetComponentsInChildren<Transform>();
                    break;
            }
        }
        else
        {
            switch (clickAnswerActivity.correctAmount + clickAnswerActivity.wrongAmount)
            {
                case 2:
                case 3:
                default:
                    positionAnchorPoints = new Transform[2];
                    positionAnchors = positionAnchorPointsList[0].GetComponentsInChildren<Transform>();
                    break;
                case 4:
                    positionAnchorPoints = new Transform[4];
                    positionAnchors = positionAnchorPointsList[1].GetComponentsInChildren<Transform>();
                    break;
                case 6:
                    positionAnchorPoints = new Transform[6];
                    positionAnchors = positionAnchorPointsList[2].GetComponentsInChildren<Transform>();
                    break;
                case 9:
                    positionAnchorPoints = new Transform[9];
                    positionAnchors = positionAnchorPointsList[3].GetComponentsInChildren<Transform>();
                    break;
            }
        }
       
        counter = 0;
        // GetComponentsInChildren returns the layout object itself first, so it is skipped and
        // only the slot transforms remain; the layout must hold exactly as many slots as
        // positionAnchorPoints was sized for.
        foreach (Transform t in positionAnchors)
        {
            if (t != positionAnchors[0])
            {
                positionAnchorsPoints.Add(t.position);
                positionAnchorPoints[counter] = t;
                counter++;
            }
        }

        int rndIndex = 0;
        // Gives each slot a distinct random position by removing every drawn one; with four slots
        // at A, B, C and D, slot 0 might take C, and slot 1 then draws only from A, B and D.
        for (int i = 0; i < positionAnchorPoints.Length; ++i)
        {
            rndIndex = UnityEngine.Random.Range(0, positionAnchorsPoints.Count);
            positionAnchorPoints[i].position = positionAnchorsPoints[rndIndex];
            positionAnchorsPoints.RemoveAt(rndIndex);
        }
        #endregion

        // Caps answers by requested amount, available answers and free slots, serving correct
        // answers first; correctAmount 3 with 5 correct answers and 4 slots gives 3, and then
        // wrongAmount 2 with 6 wrong answers gives min(2, 6, 4 - 3) = 1.
        int numRightAnswers = Mathf.Min(new int[] { clickAnswerActivity.correctAmount, clickAnswerActivity.correctAnswers.Count, positionAnchorPoints.Length });
        int numWrongAnswers = Mathf.Min(new int[] { clickAnswerActivity.wrongAmount, clickAnswerActivity.wrongAnswers.Count, positionAnchorPoints.Length - numRightAnswers });


        // Create random answers.
        SpriteOrTextAnswer[] correctAnswers = clickAnswerActivity.correctAnswers.ToArray();
        SpriteOrTextAnswer[] wrongAnswers = clickAnswerActivity.wrongAnswers.ToArray();

        // Shuffle to avoid the same answers in the same places.
        ActivityUtil.ShuffleArray(correctAnswers);
        ActivityUtil.ShuffleArray(wrongAnswers);

        // Correct answers take the first slots and wrong ones the rest; slot positions were
        // shuffled above, so this order does not show on screen.
        int slotIndex = 0;

        for (int i = 0; i < numRightAnswers; ++i)
        {
            CreateAnswer(correctAnswers[i], true, positionAnchorPoints[slotIndex]);
            slotIndex++;
        }

        for (int i = 0; i < numWrongAnswers; ++i)
        {
            CreateAnswer(wrongAnswers[i], false, positionAnchorPoints[slotIndex]);
            slotIndex++;
        }

        // Counts only the answers actually created, not the requested amounts.
        activityScore.totalElementsAmount = numRightAnswers + numWrongAnswers;

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Unlike GetComponentsInChildren, returns only direct children, in hierarchy order, and never
    /// the object itself.
    /// </summary>
    private List<Transform> GetChildrenTransforms(Transform t)
    {
        List<Transform> result = new List<Transform>();
        for (int i = 0; i < t.childCount; ++i){
            result.Add(t.GetChild(i));
        }
        return result;
    }


    protected override void StartPlayingActivity()
    {
        // We don't want to do anything, as all rendering is done in the 3d space.
    }


    protected override void ActivityUpdate()
    {
    }


    /// <summary>
    /// Both answer prefabs must carry an AnswerBehaviour; otherwise the cast yields null and
    /// setting isCorrect throws.
    /// </summary>
    protected void CreateAnswer(SpriteOrTextAnswer answer, bool isCorrect, Transform anchor)
    {
        AnswerBehaviour behaviour;

        if (answer.isText)
        {
            behaviour = CreateTextAnswer(answer.text, anchor) as AnswerBehaviour;
        }
        else
        {
            behaviour = CreateSpriteAnswer(answer.sprite, anchor) as AnswerBehaviour;
        }

        behaviour.isCorrect = isCorrect;
    }

    /// <summary>
    /// Later checks override earlier ones, so the longest matching threshold wins; a 40-character
    /// title ends at 0.055, while titles of 20 characters or fewer keep the prefab's size.
    /// </summary>
    private void AdjustQuestionTitleSize(TextMesh textMesh)
    {
        if (textMesh.text.Length > 20)
        {
            textMesh.characterSize = 0.07f;
        }
        if (textMesh.text.Length > 33)
        {
            textMesh.characterSize = 0.06f;
        }
        if (textMesh.text.Length > 39)
        {
            textMesh.characterSize = 0.055f;
        }
        if (textMesh.text.Length > 45)
        {
            textMesh.characterSize = 0.05f;
        }
    }

    /// <summary>
    /// Evaluates whether the answer is correct or not.
    /// </summary>
    void OnAnswerPressed(AnswerBehaviour behaviour)
    {
        // Presses are ignored while the activity object is inactive in the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            if (behaviour.isCorrect)
            {
                AnsweredCorrect();

                behaviour.transform.parent = correctAnswerWaypoint;

                // Here the pressed answer moves onto the last correct answer in list order that
                // was answered earlier; the pressed one is not marked answered yet, so it never
                // matches itself, and on the first correct press it stays where it was while
                // taking the waypoint as parent.
                if (hasDescriptiveImage || !hasLeftAnchor)
                {
                    foreach (AnswerBehaviour answer in answers)
                    {
                        if (answer.isCorrect && answer.HasBeenAnswered())
                        {
                            behaviour.transform.position = answer.gameObject.transform.position;
                        }
                    }
                }
                else
                {
                    behaviour.transform.position = correctAnswerWaypoint.position;
                }

                // Marked answered only after the position search above, then removed 2.5 seconds
                // later by PerformDeleteAnimationDelay.
                SendMessage("OnPressCorrectAnswer", behaviour.transform, SendMessageOptions.DontRequireReceiver);
                behaviour.SetAnswered();
                behaviour.PerformDeleteAnimationDelay();
            }
            else
            {
                GameObject wrong = Instantiate(wrongPrefab) as GameObject;
                wrong.transform.position = behaviour.gameObject.transform.position;
                AnsweredWrong();
                
                // Wrong answers are destroyed at once and never marked answered, so they do not
                // affect the victory check.
                behaviour.PerformDeleteAnimation();
            }

            // Check if all correct answers are answered.
            bool isVictory = true;

            // Victory needs every correct answer in the list to be answered; a round with no
            // correct answers is won on the first press.
            foreach (AnswerBehaviour answer in answers)
            {
                if (answer.isCorrect && !answer.HasBeenAnswered())
                {
                    isVictory = false;
                }
            }

            if (isVictory)
            {
                // Hides the wrong answers still in the list before Victory is called.
                foreach (AnswerBehaviour answer in answers)
                {
                    if (!answer.isCorrect && answer != null)
                    {
                        answer.gameObject.SetActive(false);
                    }
                }

                Victory();
            }
        }
    }
}
