/*
 * Settings for a matching exercise: a title, a descriptive image and an ordered list of answers
 * that OrderActivity turns into drag-and-drop pairs.
 */
using UnityEngine;
using System.Collections.Generic;
using Json = JsonFx.Json.JsonWriter;

public class OrderActivityInfo : ActivityInfo {
    public int matchAmount;
    public Sprite descriptiveImage;
    public List<SpriteOrTextAnswer> matches = new List<SpriteOrTextAnswer>();

    public OrderActivityInfo(string id, string question, int timer, Sprite tDescriptiveImage, int tMatchAmount)
        : base(id, "OrderActivity", question, timer, null)  {
            descriptiveImage = tDescriptiveImage;
            matchAmount = tMatchAmount;
    }

    /// <summary>
    /// Order of adding matters: OrderActivity uses each entry's list index as its match id.
    /// </summary>
    public void AddDragAnswer(SpriteOrTextAnswer draggable) {
        matches.Add(draggable);
    }
}
