/*
 * Runs a drag-and-match round: Initialize builds one draggable piece and one drop target per pair
 * in a DragToMatchActivityInfo, giving both the same id, and MatchBehaviour pieces report drops
 * back through OnMatch. A drop scores correct when the two ids are equal, attaches the piece to
 * its target and may reveal the next hidden draggable piece; a mismatch scores wrong and sends the
 * piece back. The inactiveMatchables list, filled while pieces are created and shortened by one
 * entry per correct match, decides when Victory is called. Anchor arrays are shuffled first so
 * pieces land in different places each round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragToMatchActivity : Activity
{
    /// <summary>
    /// Shuffled in Initialize; drag pieces are placed by pair index, clamped near the end of the
    /// array.
    /// </summary>
    public Transform[] draggablePositionAnchorPoints;
    public Transform[] droppablePositionAnchorPoints;
    /// <summary>
    /// Drop anchors for text targets; its length also caps how many pairs are built.
    /// </summary>
    public Transform[] droppablePositionAnchorPointsText;

    public GameObject dragMatchPrefab;
    public GameObject dropMatchPrefab;
    public GameObject dropMatchPrefabText;
    public GameObject dragMatchPrefabText;

    public TextMesh questionText;

    /// <summary>
    /// Every piece created through CreateAnswer plus any found under this object in Awake; cleared
    /// on victory.
    /// </summary>
    protected List<MatchBehaviour> matchables = new List<MatchBehaviour>();
    /// <summary>
    /// Holds the first matchAmount drag pieces in creation order and loses its last entry on each
    /// correct match; the round ends when it is empty.
    /// </summary>
    protected List<MatchBehaviour> inactiveMatchables = new List<MatchBehaviour>();


    void Awake()
    {
        matchables.AddRange(GetComponentsInChildren<MatchBehaviour>());
    }


    public void OnMatch(MatchBehaviour draggedBehaviour, MatchBehaviour droppedBehaviour)
    {
        if (gameObject.activeInHierarchy)
        {
            // Correct answer.
            if (draggedBehaviour.AnswerId == droppedBehaviour.AnswerId)
            {
                AnsweredCorrect();

                // Disable answers
                draggedBehaviour.SetAnswered();
                droppedBehaviour.SetAnswered();

                // Feedback
                SendMessage("OnPressCorrectAnswer", droppedBehaviour.transform, SendMessageOptions.DontRequireReceiver);
                
                // Activate inactive answer.
                if (inactiveMatchables.Count > 0)
                {
                    // Takes the last entry; it is moved to the dragged piece's anchor and shown
                    // only if entries remain after removal. For matchAmount 3 the list starts as
                    // pieces 0, 1 and 2, so the first correct match shows piece 2 and leaves 0 and
                    // 1. This runs before AttachToMatch so the dragged piece's parent is still its
                    // anchor.
                    MatchBehaviour nextActive = inactiveMatchables[inactiveMatchables.Count - 1];
                    inactiveMatchables.RemoveAt(inactiveMatchables.Count - 1);

                    if (inactiveMatchables.Count > 0)
                    {
                        AttachToAnchor(nextActive.gameObject, draggedBehaviour.transform.parent);
                        nextActive.gameObject.SetActive(true);
                    }
                }
                
                // Attach pieces to match.
                draggedBehaviour.AttachToMatch(droppedBehaviour);
            }
            // Wrong answer.
            else
            {
                AnsweredWrong();

                // Re-position
                draggedBehaviour.ReturnToPosition();
            }

            // Also checked after a wrong drop; with matchAmount 0 the list starts empty and the
            // first drop of either kind ends the round.
            bool complete = inactiveMatchables.Count <= 0;

            // Check for complete.
            if (complete)
            {
                matchables.Clear();
                Victory();
            }
        }
        else
        {
            // While the activity is inactive, drops are not scored and the piece goes back.
            draggedBehaviour.ReturnToPosition();
        }
    }


    public override void Initialize(ActivityInfo info)
    {
        // Default load sequence.
        base.Initialize(info);

        // Shuffled before any piece is placed so the same pair index lands on different anchors
        // each round.
        ActivityUtil.ShuffleArray<Transform>(draggablePositionAnchorPoints);
        ActivityUtil.ShuffleArray<Transform>(droppablePositionAnchorPoints);
        ActivityUtil.ShuffleArray<Transform>(droppablePositionAnchorPointsText);

        // Specialized activity initialization.
        DragToMatchActivityInfo dragToMatchActivity = info as DragToMatchActivityInfo;

        questionText.text = dragToMatchActivity.title;
        // Later checks override earlier ones; a 30-character title ends at 0.055, while 20 or
        // fewer keep the prefab's size.
        if (questionText.text.Length > 20){ 
            questionText.characterSize = 0.08f;
        }
        if (questionText.text.Length > 24)
        {
            questionText.characterSize = 0.065f;
        }
        if (questionText.text.Length > 28)
        {
            questionText.characterSize = 0.055f;
        }
        if (questionText.text.Length > 33)
        {
            questionText.characterSize = 0.04f;
        }


        int counter = 0;

        foreach (KeyValuePair<SpriteOrTextAnswer, SpriteOrTextAnswer> pair in dragToMatchActivity.matches)
        {
            // Pairs past the number of text drop anchors are skipped; counter stops growing there,
            // so every later pair is skipped too.
            if (counter >= droppablePositionAnchorPointsText.Length)
            {
                continue;
            }

            // Ids are the pair index as a string, "0", "1" and so on, shared by the drag piece and
            // its drop target.
            string id = String.Empty + counter;
            // Only the first pair's drag piece is visible at start; the rest wait hidden for
            // OnMatch to reveal them.
            bool isActive = counter < 1;
            if (pair.Key.isText){
               
                // Text pieces clamp to the second-to-last drag anchor and sprite pieces to the
                // last; with 5 anchors, pair 4 uses index 3 as text or 4 as a sprite.
                CreateDragAnswer(pair.Key.text, id, draggablePositionAnchorPoints[Math.Min(counter, draggablePositionAnchorPoints.Length - 2)], isActive, dragToMatchActivity.matchAmount);
            }
            else {
                CreateDragAnswer(pair.Key.sprite, id, draggablePositionAnchorPoints[Math.Min(counter, draggablePositionAnchorPoints.Length - 1)], isActive, dragToMatchActivity.matchAmount);
            }
   
            // Text targets use the text anchor array and sprite targets the sprite array, both by
            // the same pair index.
            if (pair.Value.isText){
                CreateDropAnswer(pair.Value.text, id, droppablePositionAnchorPointsText[counter]);
            }
            else {
                CreateDropAnswer(pair.Value.sprite, id, droppablePositionAnchorPoints[counter]);
            }
            counter++;
        }

        // Two elements per built pair: a drag piece and its drop target.
        activityScore.totalElementsAmount = counter * 2;

        gameObject.SetActive(true);
    }


    protected override void StartPlayingActivity()
    {
        // We don't want to do anything, as all rendering is done in the 3d space.
    }


    protected override void ActivityUpdate()
    {
    }


    protected void CreateDragAnswer(Sprite sprite, string id, Transform anchor, bool isActive, int matchAmount)
    {
        GameObject answerGObject = CreateAnswer(dragMatchPrefab, sprite, id, anchor);

        if (answerGObject != null)
        {
            MatchBehaviour answer = answerGObject.GetComponent<MatchBehaviour>();
            answer.isDraggable = true;

            if (!isActive)
            {
                answerGObject.SetActive(false);
            }

            // Only the first matchAmount drag pieces enter the list, visible or hidden alike.
            if (inactiveMatchables.Count < matchAmount)
            {
                inactiveMatchables.Add(answer);
            }
        }
    }

    protected void CreateDragAnswer(string text, string id, Transform anchor, bool isActive, int matchAmount)
    {
        GameObject answerGObject = CreateAnswer(dragMatchPrefabText, text, id, anchor);

        if (answerGObject != null)
        {
            MatchBehaviour answer = answerGObject.GetComponent<MatchBehaviour>();
            answer.isDraggable = true;

            if (!isActive)
            {
                answerGObject.SetActive(false);
            }

            if (inactiveMatchables.Count < matchAmount)
            {
                inactiveMatchables.Add(answer);
            }
        }
    }


    protected void CreateDropAnswer(Sprite sprite, string id, Transform anchor)
    {
        GameObject answerGObject = CreateAnswer(dropMatchPrefab, sprite, id, anchor);

        if (answerGObject != null)
        {
            MatchBehaviour answer = answerGObject.GetComponent<MatchBehaviour>();
            answer.isDraggable = false;
        }
    }

    protected void CreateDropAnswer(string text, string id, Transform anchor)
    {
        GameObject answerGObject = CreateAnswer(dropMatchPrefabText, text, id, anchor);

        if (answerGObject != null)
        {
            MatchBehaviour answer = answerGObject.GetComponent<MatchBehaviour>();
            answer.isDraggable = false;
        }
    }


    /// <summary>
    /// Shrinks the sprite so its longer side is at most 2 world units; a 3 by 6 sprite has ratio
    /// 0.5 and height over 2, so its scale is multiplied by 2/6.
    /// </summary>
    protected GameObject CreateAnswer(GameObject prefab, Sprite sprite, string id, Transform anchor)
    {
        GameObject gObject = Instantiate(prefab) as GameObject;

        if (gObject != null)
        {
            AttachToAnchor(gObject, anchor);

            SpriteRenderer renderer = gObject.GetComponent<SpriteRenderer>();
            renderer.sprite = sprite;
            float width = renderer.renderer.bounds.size.x;
            float height = renderer.renderer.bounds.size.y;
            float ratio = width / height;

            if (ratio > 1 && width > 2)
            {
                renderer.transform.localScale = renderer.GetComponent<SpriteRenderer>().transform.localScale * (2.0f / width);
            }
            else if (ratio <= 1 && height > 2)
            {
                renderer.transform.localScale = renderer.GetComponent<SpriteRenderer>().transform.localScale * (2.0f / height);
            }

            MatchBehaviour behaviour = gObject.GetComponent<MatchBehaviour>();
            behaviour.AnswerId = id;
            behaviour.parentActivity = this;

            matchables.Add(behaviour);
        }

        return gObject;
    }

    protected GameObject CreateAnswer(GameObject prefab, string text, string id, Transform anchor)
    {
        GameObject gObject = Instantiate(prefab) as GameObject;

        if (gObject != null)
        {
            AttachToAnchor(gObject, anchor);

            TextMesh textMesh = gObject.GetComponent<TextMesh>();
            textMesh.text = text;
            // Later checks override earlier ones; a 16-character label ends at 0.04, while 10 or
            // fewer keep the prefab's size.
            if (textMesh.text.Length > 10){ 
                textMesh.characterSize = 0.06f;
            }
            if (textMesh.text.Length > 14)
            {
                textMesh.characterSize = 0.04f;
            }
            if (textMesh.text.Length > 20)
            {
                textMesh.characterSize = 0.035f;
            }


            MatchBehaviour behaviour = gObject.GetComponent<MatchBehaviour>();
            behaviour.AnswerId = id;
            behaviour.parentActivity = this;

            matchables.Add(behaviour);
        }

        return gObject;
    }
    

    /// <summary>
    /// Parents first and then sets the world position, so the object sits exactly on the anchor
    /// whatever its local offset.
    /// </summary>
    protected static void AttachToAnchor(GameObject gObject, Transform anchor)
    {
        gObject.transform.parent = anchor;
        gObject.transform.position = anchor.position;
    }
}
