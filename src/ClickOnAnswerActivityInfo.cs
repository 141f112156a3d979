/*
 * Passes a click-on-answer round's settings to the base info under the string
 * ClickOnAnswerActivity.
 */
using UnityEngine;

public class ClickOnAnswerActivityInfo : AnswerActivityInfo
{
    public ClickOnAnswerActivityInfo(string id, string question, int timer, int correctAmount, int wrongAmount, Sprite[] descriptiveImages) : base(id, "ClickOnAnswerActivity", question, timer, correctAmount, wrongAmount, descriptiveImages)
    {
    }
}
