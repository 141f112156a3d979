using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base behaviour component for activities. Contains basic methods related to activity loading and unloading.
/// </summary>
public abstract class BaseActivity : Activity
{
    public GameObject textAnswerPrefab;
    public GameObject spriteAnswerPrefab;

    public TextMesh questionText;

    protected List<BaseAnswer> answers = new List<BaseAnswer>();


    /// <summary>
    /// Receives one or more answers. ClickOnAnswerActivity acts only when exactly one is passed.
    /// </summary>
    public abstract void OnAnswerCallback(params BaseAnswer[] behaviour);


    public virtual void Awake()
    {
        // Picks up answers already placed in the scene so they count alongside the ones created at
        // runtime.
        answers.AddRange(GetComponentsInChildren<BaseAnswer>());
    }


    public override void Initialize(ActivityInfo info)
    {
        base.Initialize(info);

        if (questionText != null)
        {
            questionText.text = info.title;
        }
    }


    /// <summary>
    /// Creates a behaviour object that represents a text answer on the screen.
    /// </summary>
    /// <param name="text">The text of the answer.</param>
    /// <param name="anchor">The parent transform in the scene graph.</param>
    protected BaseAnswer CreateTextAnswer(string text, Transform anchor)
    {
        BaseAnswer answer = CreatePrefabAnswer(textAnswerPrefab, text, anchor);

        if (answer != null)
        {
            TextMesh textMesh = answer.GetComponent<TextMesh>();
            textMesh.text = text;
            textMesh.color = ActivityUtil.RandomColor();              
        }

        return answer;
    }


    protected BaseAnswer CreateSpriteAnswer(Sprite sprite, Transform anchor)
    {
        // The sprite's name becomes the answer id and object name, so two sprites with the same
        // name share an id.
        BaseAnswer answer = CreatePrefabAnswer(spriteAnswerPrefab, sprite.name, anchor);

        if (answer != null)
        {
            SpriteRenderer renderer = answer.GetComponent<SpriteRenderer>();
            renderer.sprite = sprite;
            // Fits the sprite inside 2 world units along its longer side. For example, 4 by 1
            // gives ratio 4, which scales by 0.5 to 2 by 0.5.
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
        }

        return answer;
    }


    /// <summary>
    /// Creates a behaviour object that represents a sprite answer on the screen.
    /// </summary>
    /// <param name="spritePath">The resource path of the sprite answer.</param>
    /// <param name="anchor">The parent transform in the scene graph.</param>
    protected BaseAnswer CreateSpriteAnswer(string spritePath, Transform anchor)
    {
        // If no sprite exists at the path, the path itself is shown as a text answer.
        Sprite sprite = Resources.Load<Sprite>(spritePath);

        if (sprite != null)
        {
            return CreateSpriteAnswer(sprite, anchor);
        }
        else
        {
            return CreateTextAnswer(spritePath, anchor);
        }
    }


    protected BaseAnswer CreatePrefabAnswer(GameObject prefab, string id, Transform anchor)
    {
        BaseAnswer answer = null;

        // The prefab must carry a BaseAnswer, since the lines after a successful instantiate use
        // it without a null check.
        GameObject gObject = Instantiate(prefab) as GameObject;
        if (gObject != null)
        {
            gObject.transform.parent = anchor;
            // World position is snapped to the anchor after parenting, so the prefab's own offset
            // is discarded.
            gObject.transform.position = anchor.position;

            if (id != null)
            {
                gObject.name = id;
            }

            answer = gObject.GetComponent<BaseAnswer>();
            answer.answerId = id;
            answer.parentActivity = this;

            // Registered so that victory checks and callbacks see runtime answers as well as scene
            // answers.
            answers.Add(answer);
        }

        return answer;
    }
}
