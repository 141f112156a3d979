/*
 * Holds the data for one activity. A general record's mechanic picks the prefab, and an
 * answer-based subtype keeps correct and wrong answers in two lists, each answer being either a
 * sprite or a text.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivityInfo {
	public string mechanic;
	public Dictionary<string, string> extraData = null;
    public string title;
    public string id;
    public int timer;

    public ActivityInfo (string tId, string tMechanic, string tTitle, int tTimer, Dictionary<string, string> tExtraData = null) {
        timer = tTimer;
        id = tId;     
        mechanic = tMechanic;
        title = tTitle;
		extraData = tExtraData;
	}
}

/// <summary>
/// An answer built from a sprite also takes the sprite's name as its text, so text is set in either
/// form and isText tells which one to show.
/// </summary>
public struct SpriteOrTextAnswer 
{
	public Sprite sprite;
	public string text;
	public bool isText;

	public SpriteOrTextAnswer(Sprite tSprite)
	{
		this.sprite = tSprite;
		this.text = tSprite.name;
		this.isText = false;
	}

	public SpriteOrTextAnswer(string tText)
	{
		this.sprite = null;
		this.text = tText;
		this.isText = true;
	}
}
public class AnswerActivityInfo : ActivityInfo {
	public List<SpriteOrTextAnswer> correctAnswers = new List<SpriteOrTextAnswer>();
	public List<SpriteOrTextAnswer> wrongAnswers = new List<SpriteOrTextAnswer>();

	public int correctAmount;
	public int wrongAmount;
	public Sprite[] descriptiveImages;

	/// <summary>
	/// The question becomes the base title and type becomes the mechanic, while extraData stays
	/// null.
	/// </summary>
	public AnswerActivityInfo (string id, string type, string tQuestion, int tTimer, int tCorrectAmount, int tWrongAmount, Sprite[] tDescriptiveImages) : base (id, type, tQuestion, tTimer) {
		descriptiveImages = tDescriptiveImages;
		correctAmount = tCorrectAmount;
		wrongAmount = tWrongAmount;
	}

	public void AddAnswer(Sprite sprite, bool isCorrect) {
		// isCorrect alone picks the list; for example, AddAnswer("4", false) appends a text answer
		// to wrongAnswers.
		List<SpriteOrTextAnswer> list = isCorrect ? correctAnswers : wrongAnswers;
		list.Add(new SpriteOrTextAnswer(sprite));
	}

	public void AddAnswer(string text, bool isCorrect) {
		List<SpriteOrTextAnswer> list = isCorrect ? correctAnswers : wrongAnswers;
		list.Add(new SpriteOrTextAnswer(text));
	}
}
