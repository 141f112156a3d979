/*
 * Runs a matching exercise: each entry in the info's match list becomes a draggable answer and a
 * drop frame that share its list index as id, and the player drags each answer onto its frame.
 * Only as many answers as there are drag anchors are shown at once; the rest wait hidden and
 * replace matched ones one by one. Initialize builds everything and shuffles the visible anchors,
 * OrderBehavior reports each drop to OnMatch, and OnMatch scores it, reveals a waiting answer and
 * calls Victory when nothing is left. ActivityUpdate has no work; all progress comes from OnMatch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class OrderActivity : Activity {

    public Transform[] draggablePositionAnchorPoints;
    public Transform[] droppablePositionAnchorPoints;
    public Transform descriptiveImageAnchor;
    public Sprite hud;
    public Sprite frame;
    public GameObject descriptiveImagePrefab;
    public GameObject dragMatchPrefab;
    public GameObject dropMatchPrefab;
    public TextMesh questionText;

    /// <summary>
    /// Every OrderBehavior created or found here, draggable answers and drop frames alike; OnMatch
    /// checks all of them for the end condition.
    /// </summary>
    protected List<OrderBehavior> matchables = new List<OrderBehavior>();
    /// <summary>
    /// Hidden answers waiting for a free drag anchor, taken from the end of the list.
    /// </summary>
    protected List<OrderBehavior> inactiveMatchables = new List<OrderBehavior>();

    /// <summary>
    /// Pool of text colors; each text answer takes one and removes it, so no two text answers share
    /// a color.
    /// </summary>
    private List<Color> colors = new List<Color>();

    Color[] tColors = new Color[]{
        Color.yellow,
        Color.magenta,
        Color.cyan,
        Color.green,
        Color.red
    };

    private void Awake() {
        colors.AddRange(tColors);

        // Answers already placed as children in the scene count toward the end check too.
        matchables.AddRange(GetComponentsInChildren<OrderBehavior>());
    }

    public void OnMatch(OrderBehavior draggedBehaviour, OrderBehavior droppedBehaviour) {

        if (gameObject.activeInHierarchy) {
            // A drop matches only when both items carry the same id, that is, when they came from
            // the same match entry.
            if (draggedBehaviour.AnswerId == droppedBehaviour.AnswerId) {
                AnsweredCorrect();
                draggedBehaviour.SetAnswered();
                droppedBehaviour.SetAnswered();

                SendMessage("OnPressCorrectAnswer", droppedBehaviour.transform, SendMessageOptions.DontRequireReceiver);

                // The waiting answer takes the dragged answer's anchor, so the parent must be read
                // here, before AttachToMatch below reparents the dragged answer onto the frame.
                if (inactiveMatchables.Count > 0) {
                    OrderBehavior awakeBehaviour = inactiveMatchables[inactiveMatchables.Count - 1];
                    inactiveMatchables.RemoveAt(inactiveMatchables.Count - 1);

                    AttachToAnchor(awakeBehaviour.gameObject, draggedBehaviour.transform.parent);

                    awakeBehaviour.gameObject.SetActive(true);
                }

                draggedBehaviour.AttachToMatch(droppedBehaviour);
            } else {
                // A wrong drop only counts and sends the answer back; neither item is marked
                // answered.
                AnsweredWrong();
                draggedBehaviour.ReturnToPosition();
            }

            // Victory needs an empty waiting list and every matchable answered; the check also
            // runs after wrong drops.
            bool activityOver = inactiveMatchables.Count <= 0;
            foreach (var matchable in matchables) {
                if (!matchable.HasBeenAnswered())
                    activityOver = false;
            }

            if (activityOver) {
                Victory();
            }
        }
        else {
            // While the activity is inactive in the hierarchy, drops are undone without scoring.
            draggedBehaviour.ReturnToPosition();
        }
    }

    public override void Initialize(ActivityInfo info) {
        base.Initialize(info);

        OrderActivityInfo localInfo = info as OrderActivityInfo;

        questionText.text = localInfo.title;

        /*  Redimensiona a questionText do activity em função do tamanho da mesma; strings muito grandes estavam saindo da caixa.
            Os números foram escolhidos observando a quantidade de caracteres nas outras activities que mantêm o tamanho original
            da fonte. O tamanho padrão é 0,1 - se mudar, esse mudar o valor aqui.
        */
        if (questionText.text.Length > 20)
        {
            questionText.characterSize = 0.07f; 
        }
        // The checks run in order and later ones overwrite earlier ones: a 30-character title
        // passes >20 and >28 and ends at 0.055.
        if (questionText.text.Length > 28)
        {
            questionText.characterSize = 0.055f;
        }
        if (questionText.text.Length > 33)
        {
            questionText.characterSize = 0.04f;
        }
        if (questionText.text.Length > 35)
        {
            questionText.characterSize = 0.03f;
        }
        CreateDescriptiveImage(localInfo.descriptiveImage, descriptiveImageAnchor, true);

        List<Vector3> positions = new List<Vector3>();
        int i = 0;
        int count = 0;
        // This loop only counts the entries; the count sets each drop frame's horizontal offset in
        // AttachToAnchor.
        foreach (var answer in localInfo.matches) {
            count++;
        }
        foreach (var answer in localInfo.matches) {
            string id = string.Empty + i;
            // Answer i is shown only if drag anchor i exists; later answers are parked hidden on
            // the last anchor. With 4 anchors and 6 entries, entries 4 and 5 wait.
            bool isActive = (i < draggablePositionAnchorPoints.Length);
            if (answer.isText) {
                CreateDragAnswer(answer.text, id, draggablePositionAnchorPoints[Math.Min(i, draggablePositionAnchorPoints.Length-1)], isActive);
            } else {
                CreateDragAnswer(answer.sprite, id, draggablePositionAnchorPoints[Math.Min(i, draggablePositionAnchorPoints.Length-1)], isActive);
            }
            // Every answer needs its own drop anchor; only the answers shown on a drag anchor give
            // its spot to the shuffle below.
            CreateDropAnswer(id, droppablePositionAnchorPoints[i], count);
            if (isActive) positions.Add(draggablePositionAnchorPoints[i].position);
            i++;
        }

        // The total equals the number of match entries, shown or waiting.
        activityScore.totalElementsAmount = i;

        int rand = 0;
        count = positions.Count;

        // Shuffles the shown answers by moving their anchors: each anchor in turn takes a random
        // remaining position. With positions A, B, C, picking index 2 first gives anchor 0
        // position C and leaves A and B for anchors 1 and 2.
        for (int j = 0; j < count; j++) {
            rand = UnityEngine.Random.Range(0, positions.Count);
            draggablePositionAnchorPoints[j].position = positions[rand];
            positions.RemoveAt(rand);
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Nothing to start; the exercise waits for drops.
    /// </summary>
    protected override void StartPlayingActivity() {
    }

    protected override void ActivityUpdate() {
        //Do nothing : only when a match occurs
    }

    /// <summary>
    /// isActive false still creates the image but hides it.
    /// </summary>
    protected void CreateDescriptiveImage(Sprite sprite, Transform anchor, bool isActive) {
        GameObject obj = CreateImage(descriptiveImagePrefab, sprite, anchor);

        if (obj != null) {
            if (!isActive)
                obj.SetActive(false);
        }
    }

    protected GameObject CreateImage(GameObject prefab, Sprite sprite, Transform anchor) {
        GameObject go = Instantiate(prefab) as GameObject;

        if (go != null) {
            AttachToAnchor(go, anchor);
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            renderer.sprite = sprite;
        }

        return go;
    }

    /// <summary>
    /// Answers created inactive go on the waiting list that OnMatch draws from.
    /// </summary>
    protected void CreateDragAnswer(string text, string id, Transform anchor, bool isActive) {
        GameObject obj = CreateAnswer(dragMatchPrefab, text, id, anchor);

        if (obj != null) {
            OrderBehavior behaviour = obj.GetComponent<OrderBehavior>();
            behaviour.isDraggable = true;

            if (!isActive) {
                obj.SetActive(false);

                inactiveMatchables.Add(behaviour);
            }
        }
    }

    /// <summary>
    /// Same as the text overload, but builds a sprite answer.
    /// </summary>
    protected void CreateDragAnswer(Sprite sprite, string id, Transform anchor, bool isActive) {
        GameObject obj = CreateAnswerSprite(dropMatchPrefab, sprite, id, anchor);

        if (obj != null) {
            OrderBehavior behaviour = obj.GetComponent<OrderBehavior>();
            behaviour.isDraggable = true;

            if (!isActive) {
                obj.SetActive(false);

                inactiveMatchables.Add(behaviour);
            }
        }
    }

    protected GameObject CreateAnswerSprite(GameObject prefab, Sprite sprite, string id, Transform anchor) {
        GameObject go = Instantiate(prefab) as GameObject;

        int rndColor = UnityEngine.Random.Range(0, colors.Count);

        if (go != null) {
            AttachToAnchor(go, anchor);

            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            renderer.sprite = sprite;
            renderer.sortingOrder = 2;// personalizado, para o orderActivity na versão tablet

            //Personalização para slides e rodomoças
            if (renderer.bounds.extents.x < 1.1f) {
                //1x1 (Slides)
                go.transform.localScale = new Vector3(1f, 1f, 1f);
            } else {
                //2x2
                go.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }

            // Tagging the answer with its id and this activity lets its drops reach OnMatch.
            OrderBehavior behaviour = go.GetComponent<OrderBehavior>();
            behaviour.AnswerId = id;
            behaviour.parentActivity = this;
            matchables.Add(behaviour);
        }

        return go;
    }

    /// <summary>
    /// Drop frames are never draggable; size is the number of match entries, passed on to
    /// AttachToAnchor for the offset.
    /// </summary>
    protected void CreateDropAnswer(string id, Transform anchor, int size) {
        GameObject obj = CreateAnswer(dropMatchPrefab, id, anchor, size);

        if (obj != null) {
            OrderBehavior behaviour = obj.GetComponent<OrderBehavior>();
            
            obj.transform.localScale = new Vector3(1f, 1f, 1f);

            behaviour.isDraggable = false;
        }
    }

    protected GameObject CreateAnswer(GameObject prefab, string text, string id, Transform anchor) {
        GameObject go = Instantiate(prefab) as GameObject;

        int rndColor = UnityEngine.Random.Range(0, colors.Count);

        if (go != null) {
            AttachToAnchor(go, anchor);

            TextMesh textMesh = go.GetComponent<TextMesh>();
            textMesh.text = text;

            /*  Redimensiona a textMesh dos botões em função do tamanho da mesma; strings muito grandes estavam saindo da borda.
                Os números foram escolhidos observando a quantidade de caracteres nas outras activities que mantêm o tamanho original
                da fonte. O tamanho padrão é 0,1 - se mudar, esse mudar o valor aqui.
            */
            if (textMesh.text.Length > 10) 
            {
                textMesh.characterSize = 0.055f; 
            }
            // A later check overwrites an earlier one: 12 characters gives 0.055 and 16 gives
            // 0.04.
            if (textMesh.text.Length > 14)
            {
                textMesh.characterSize = 0.04f;
            }

            // rndColor was drawn from the current pool size, so it indexes inside the pool;
            // removing the color reserves it for this answer alone.
            textMesh.color = colors[rndColor];
            colors.RemoveAt(rndColor);

            OrderBehavior behaviour = go.GetComponent<OrderBehavior>();
            behaviour.AnswerId = id;
            behaviour.parentActivity = this;
            matchables.Add(behaviour);
        }

        return go;
    }

    /// <summary>
    /// Same as the four-argument text overload, except for the anchor offset taken from size.
    /// </summary>
    protected GameObject CreateAnswer(GameObject prefab, string text, string id, Transform anchor, int size) {
        GameObject go = Instantiate(prefab) as GameObject;

        int rndColor = UnityEngine.Random.Range(0, colors.Count);

        if (go != null) {
            AttachToAnchor(go, anchor, size);

            TextMesh textMesh = go.GetComponent<TextMesh>();
            textMesh.text = text;

            /*  Redimensiona a textMesh dos botões em função do tamanho da mesma; strings muito grandes estavam saindo da borda.
                Os números foram escolhidos observando a quantidade de caracteres nas outras activities que mantêm o tamanho original
                da fonte. O tamanho padrão é 0,1 - se mudar, esse mudar o valor aqui.
            */
            if (textMesh.text.Length > 10) 
            {
                textMesh.characterSize = 0.055f; 
            }
            if (textMesh.text.Length > 14)
            {
                textMesh.characterSize = 0.04f;
            }

            textMesh.color = colors[rndColor];
            colors.RemoveAt(rndColor);

            OrderBehavior behaviour = go.GetComponent<OrderBehavior>();
            behaviour.AnswerId = id;
            behaviour.parentActivity = this;
            matchables.Add(behaviour);
        }

        return go;
    }

    /// <summary>
    /// Builds a drop frame: the shared frame sprite at unit scale, with no text.
    /// </summary>
    protected GameObject CreateAnswer(GameObject prefab, string id, Transform anchor, int size) {
        GameObject go = Instantiate(prefab) as GameObject;

        if (go != null) {
            AttachToAnchor(go, anchor, size);

            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            renderer.sprite = frame;

            go.transform.localScale = new Vector3(1f, 1f, 1f);

            OrderBehavior behaviour = go.GetComponent<OrderBehavior>();
            behaviour.AnswerId = id;
            behaviour.parentActivity = this;
            matchables.Add(behaviour);
        }

        return go;
    }

    /// <summary>
    /// Parents to the anchor, snaps to it, then shifts right in local space by entry count: 2.5 for
    /// two, 1.5 for three, 0.8 for four, nothing for any other count.
    /// </summary>
    protected static void AttachToAnchor(GameObject gObject, Transform anchor, int size) {
        gObject.transform.parent = anchor;
        gObject.transform.position = anchor.position;
        if (size == 2) {
            gObject.transform.localPosition = new Vector3(gObject.transform.localPosition.x + 2.5f, gObject.transform.localPosition.y, gObject.transform.localPosition.z);
        } else if (size == 3) {
            gObject.transform.localPosition = new Vector3(gObject.transform.localPosition.x + 1.5f, gObject.transform.localPosition.y, gObject.transform.localPosition.z);
        } else if (size == 4) {
            gObject.transform.localPosition = new Vector3(gObject.transform.localPosition.x + 0.8f, gObject.transform.localPosition.y, gObject.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Parents and snaps with no offset; OnMatch also uses this when a waiting answer takes a freed
    /// anchor.
    /// </summary>
    protected static void AttachToAnchor(GameObject gObject, Transform anchor) {
        gObject.transform.parent = anchor;
        gObject.transform.position = anchor.position;
    }
}
