/*
 * Answer-activity settings tagged with the "LaunchedAnswerActivity" type name; adds no fields of
 * its own.
 */
using UnityEngine;

public class LaunchedAnswerActivityInfo : AnswerActivityInfo {
    public LaunchedAnswerActivityInfo(string id, string question, int timer, int correctAmount, int wrongAmount)
        : base(id, "LaunchedAnswerActivity", question, timer, correctAmount, wrongAmount, null) {
    }
}
