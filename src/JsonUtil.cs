/*
 * Plain serializable holders for parsed JSON data, with one public field per key and a
 * DefaultValue attribute on each. ParsedJSONActivityInfo carries what AnswerActivityInfo's
 * constructor takes, with type in the mechanic role, plus matching fields. ParsedJSONLevelInfo
 * wraps the level constants.
 */
using UnityEngine;
using System;

// Activities
[Serializable]
public class ParsedJSONdescriptiveImages
{
	[System.ComponentModel.DefaultValue(null)]
	public string image;
}

/// <summary>
/// Correct and wrong answers share one shape: each can carry an image string, a text, or both,
/// while AddAnswer accepts one of the two forms.
/// </summary>
[Serializable]
public class ParsedJSONcorrectAnswers 
{
	[System.ComponentModel.DefaultValue(null)]
	public string image;

	[System.ComponentModel.DefaultValue(null)]
	public string text;
}

[Serializable]
public class ParsedJSONwrongAnswers 
{
	[System.ComponentModel.DefaultValue(null)]
	public string image;
	
	[System.ComponentModel.DefaultValue(null)]
	public string text;
}

[Serializable]
public class ParsedJSONActivityInfo {
	[System.ComponentModel.DefaultValue(null)]
	public string id;

	[System.ComponentModel.DefaultValue(null)]
	public string type;

	[System.ComponentModel.DefaultValue(null)]
	public string question;

	[System.ComponentModel.DefaultValue(null)]
	public ParsedJSONdescriptiveImages[] descriptiveImages;

	[System.ComponentModel.DefaultValue(null)]
	public int timer;

	[System.ComponentModel.DefaultValue(0)]
	public int correctAmount;

	[System.ComponentModel.DefaultValue(null)]
	public ParsedJSONcorrectAnswers[] correctAnswers;

	[System.ComponentModel.DefaultValue(0)]
	public int wrongAmount;
	
	[System.ComponentModel.DefaultValue(null)]
	public ParsedJSONwrongAnswers[] wrongAnswers;
	
	[System.ComponentModel.DefaultValue(0)]
	public int matchAmount;

	[System.ComponentModel.DefaultValue(0)]
	public string descriptiveImage;
	
	/// <summary>
	/// A jagged array, so each inner array may have its own length.
	/// </summary>
	[System.ComponentModel.DefaultValue(null)]
	public string[][] matchAnswers;
}

// Levels
[Serializable]
public class ParsedJSONlevels {
	/// <summary>
	/// id is an array, so one entry can list several ids.
	/// </summary>
	[System.ComponentModel.DefaultValue(null)]
    public string[] id;
}

[Serializable]
public class ParsedJSONConstants {
    [System.ComponentModel.DefaultValue(0)]
    public int levelsNum;

    [System.ComponentModel.DefaultValue(0)]
    public int progressBarPoints;

	[System.ComponentModel.DefaultValue(null)]
    public string[] levels;

	[System.ComponentModel.DefaultValue(null)]
    public string[] allLevels;
}

/// <summary>
/// Top-level wrapper in which the constants sit under a single constants field.
/// </summary>
[Serializable]
public class ParsedJSONLevelInfo {
	[System.ComponentModel.DefaultValue(null)]
    public ParsedJSONConstants constants;
}
