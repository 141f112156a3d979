/*
 * Holds the pairs for a drag-and-match round, keyed by the draggable answer with its drop target
 * as value, plus matchAmount, which DragToMatchActivity uses to size its hidden-piece list.
 */
using System.Collections.Generic;

public class DragToMatchActivityInfo : ActivityInfo
{
    public int matchAmount;
    public int matchOptionCount;

    public Dictionary<SpriteOrTextAnswer, SpriteOrTextAnswer> matches = new Dictionary<SpriteOrTextAnswer, SpriteOrTextAnswer>();


    public DragToMatchActivityInfo(string id, string question, int timer, int tMatchAmount) : base(id, "DragToMatchActivity", question, timer, null)
    {
        matchAmount = tMatchAmount;
        // Set to -1 when no option count is given.
        matchOptionCount = -1;
    }


    public DragToMatchActivityInfo(string id, string question, int timer, int tMatchAmount, int matchOptionCount) : base(id, "DragToMatchActivity", question, timer, null)
    {
        matchAmount = tMatchAmount;
        this.matchOptionCount = matchOptionCount;
    }


    public void AddDragAnswer(SpriteOrTextAnswer draggable, SpriteOrTextAnswer droppable)
    {
        // Dictionary.Add throws if the same draggable key is added twice.
        matches.Add(draggable, droppable);
    }
}
