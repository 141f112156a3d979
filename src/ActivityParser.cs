/*
 * Turns a level's JSON text into runtime activity objects. The level is read twice: through JsonFx
 * into ParsedJSONLevelInfo for the id lists, and through SimpleJSON for the per-id metadata
 * blocks, which are then deserialized one by one into ParsedJSONActivityInfo. ParseLevel and
 * ParseBonusActivities choose which ids to use. ParseActivity dispatches on the type string to a
 * builder for each activity kind, and those builders share LoadAnswersToAnswerActivity and
 * ParseSingleTextOrSpriteAnswer to turn answer entries into text or sprites loaded from Resources.
 * ParseLevel also reads saved progress from PlayerPrefs to favour unfinished activities.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using JsonFx.Json;

public class ActivityParser 
{
	private static Dictionary<string, int> bn = new Dictionary<string, int>();

    // le pasas el json level y te da la cantidad de puntos

    public static int progressBarPoints(string levelJSON)
    {
        JSONNode jsonLevel = JSON.Parse(levelJSON);
        // Reads constants.progressBarPoints as a string and parses it; int.Parse throws if the
        // value is missing or not a whole number.
        int points = int.Parse(jsonLevel["constants"]["progressBarPoints"]);
        return points;
    }

    //se le pasa el nivel y te da los activities id

    public static string[] activitiesIds(string levelJSON)
    {
        ParsedJSONLevelInfo parsedLevel =
          JsonReader.Deserialize<ParsedJSONLevelInfo>(levelJSON);

        List<string> allIds = new List<string>();

        foreach (string id in parsedLevel.constants.allLevels)
        {
            // Ids are dot-separated and the second segment names the kind, so an id such as
            // a.activity.b is kept; an id with no dot throws on the index.
            if (string.Equals(id.Split('.')[1], "activity"))
            {
                allIds.Add(id);
            }
        }

        return allIds.ToArray();

    }

    //  aqui esta lo del bonus activity
    // se le pasa el nivel y te manda una sola actividad

    public static ActivityInfo ParseBonusActivities(string levelJSON)
    {

        // Picks one bonus activity at random from the ids in constants.allLevels whose second
        // segment is "bonus"; null when there is none.
        ParsedJSONLevelInfo parsedLevel =
          JsonReader.Deserialize<ParsedJSONLevelInfo>(levelJSON);
        List<string> allIds = new List<string>();
        //create json and parsed activity dictionary
        JSONNode json = JSON.Parse(levelJSON);
        List<ParsedJSONActivityInfo> metadata = new List<ParsedJSONActivityInfo>();
        foreach (string id in parsedLevel.constants.allLevels)
        {
            allIds.Add(id);
        }
        ParsedJSONActivityInfo p;
        int index = 0;
        for (int i = 0; i < allIds.Count; i++)
        {
            
            // Metadata is looked up and deserialized for every id in allLevels, not only for bonus
            // ones.
            p = JsonReader.Deserialize<ParsedJSONActivityInfo>(
               json["metadata"][allIds[i]].ToString());
            if (string.Equals(allIds[i].Split('.')[1],"bonus"))
            {
                metadata.Add(p);
                // The id is copied onto the parsed object because ParseActivity and the builders
                // read it from there.
                metadata[index].id = allIds[i];
                index++;
            }
        }
       
        // Random.Range with int bounds excludes the max, so with three bonus entries the index is
        // 0, 1 or 2; only the picked one is built.
        return metadata.Count > 0 ? ParseActivity(metadata[Random.Range(0, metadata.Count)]) : null;
    }

    //se le pasa el level y te manda la lista de todos

    public static ActivityInfo[] ParseLevel(string levelJSON,string key) 
    {
        ParsedJSONLevelInfo parsedLevel =
          JsonReader.Deserialize<ParsedJSONLevelInfo>(levelJSON);

        
        // levelsNum caps how many activities the returned array can hold.
        int levelCount = parsedLevel.constants.levelsNum;

        List<string> allIds = new List<string>();
        List<string> remainingIds = new List<string>();

        //create json and parsed activity dictionary
        JSONNode json = JSON.Parse(levelJSON);
        List<ParsedJSONActivityInfo> metadata = new List<ParsedJSONActivityInfo>();

        //code for the regular level generation...

        foreach (string id in parsedLevel.constants.allLevels)
        {
            allIds.Add(id);
        }

        // levels is optional; when present, its activity ids are offered first, in their listed
        // order, if they are still unfinished.
        if (parsedLevel.constants.levels != null)
        {
            foreach (string id in parsedLevel.constants.levels)
            {
                if (string.Equals(id.Split('.')[1], "activity"))
                {
                    remainingIds.Add(id);
                }
            }
        }

        // Maps each activity id from allLevels to its metadata; entries are removed as they are
        // used, so the random pass below cannot pick them again. A repeated id in allLevels makes
        // Add throw.
        Dictionary<string, ParsedJSONActivityInfo> metadataDicc = new Dictionary<string, ParsedJSONActivityInfo>();

        ParsedJSONActivityInfo p;
        int index = 0;
        for (int i = 0; i < allIds.Count; i++)
        {

            p = JsonReader.Deserialize<ParsedJSONActivityInfo>(json["metadata"][allIds[i]].ToString());
            if (string.Equals(allIds[i].Split('.')[1], "activity"))
            {
                metadata.Add(p);
                metadata[index].id = allIds[i];
                metadataDicc.Add(allIds[i], metadata[index]);
                index++;
            }
        }

        List<ActivityInfo> activities = new List<ActivityInfo>();

        int count = 0;

        List<string> possIds = new List<string>();

        // Saved progress stored in PlayerPrefs under key, holding a per-activity finished flag and
        // a done value.
        Manifesto.Manager.Data d = JsonReader.Deserialize<Manifesto.Manager.Data>(UnityEngine.PlayerPrefs.GetString(key));



        for (int i = 0; i < remainingIds.Count; i++)
        {
            Debug.Log("AQUI: "+remainingIds[i] + " " + d.activities[remainingIds[i]]);
            // An id from levels is taken only if it is unfinished, is an activity listed in
            // allLevels, and the cap is not yet reached. Example: levelsNum 4 and levels listing
            // three unfinished ids gives those three here, leaving one slot for the random pass.
            if (d.activities[(remainingIds[i])] == false && metadataDicc.ContainsKey(remainingIds[i]) && count < levelCount)
            {
                ParsedJSONActivityInfo pi = metadataDicc[remainingIds[i]];
                activities.Add(ParseActivity(pi));
                metadataDicc.Remove(remainingIds[i]);
                count++;
            }
        }

        // Whatever activity ids remain, finished or not, form the pool for random filling.
        possIds.AddRange(metadataDicc.Keys);
        int number;
        int possIdsCount = possIds.Count;
        // Runs once per pool entry as the pool stood before picking, so it makes at most that many
        // draws, even though picked ids are removed from possIds as it goes.
        for (int i = 0; i < possIdsCount; i++)
        {
            if (count < levelCount)
            {
                number = Random.Range(0, possIds.Count);

                // While done is below 1, only unfinished ids are accepted; a draw that lands on a
                // finished id adds nothing and stays in the pool, so the result can hold fewer
                // than levelsNum activities. Once done is 1 or more, any remaining id is accepted.
                if (d.done < 1)
                {
                    if (d.activities[possIds[number]] == false)
                    {
                        ParsedJSONActivityInfo pi = metadataDicc[possIds[number]];
                        activities.Add(ParseActivity(pi));
                        count++;
                        possIds.RemoveAt(number);
                    }
                }
                else
                {
                    ParsedJSONActivityInfo pi = metadataDicc[possIds[number]];
                    activities.Add(ParseActivity(pi));
                    count++;
                    possIds.RemoveAt(number);
                }
            }
        }

        return activities.ToArray();
    }

    public static ActivityInfo ParseActivity(ParsedJSONActivityInfo parsedActivity)
    {
        Debug.Log(string.Format("Parsing: {0}", parsedActivity.id));
        ActivityInfo info = null; //result
        // Dispatches on the type string from the metadata; ClickOnAnswerActivity shares its branch
        // with default, so an unknown or missing type is built as a click-on-answer activity.
        switch (parsedActivity.type)
        {
        case "LaunchedAnswerActivity":
            info = ParseLaunchedAnswer(parsedActivity);
            break;

        case "ClickOnAnswerActivity":
        default:
            info = ParseClickOnAnswer(parsedActivity);
            break;

        case "DragToMatchActivity":
            info = ParseDragToMatch(parsedActivity);
            break;

        case "OrderActivity":
            info = ParseOrder(parsedActivity);
            break;
        }
        
        return info;
    }
    
    private static ActivityInfo ParseLaunchedAnswer(ParsedJSONActivityInfo parsedActivity)
    {
        LaunchedAnswerActivityInfo info = new LaunchedAnswerActivityInfo(parsedActivity.id, parsedActivity.question 
            , parsedActivity.timer, parsedActivity.correctAmount, 
                parsedActivity.wrongAmount);

        LoadAnswersToAnswerActivity(info, parsedActivity);
        return info;
    }
    
    private static ActivityInfo ParseClickOnAnswer(ParsedJSONActivityInfo parsedActivity)
    {
        ClickOnAnswerActivityInfo info;
        // Descriptive images are optional; each name gets the Textures/Icons/ prefix and is loaded
        // as a sprite, which is null when the resource does not exist.
        if (parsedActivity.descriptiveImages != null)
        {
            List<Sprite> descriptiveImages=new List<Sprite>();
            foreach (ParsedJSONdescriptiveImages i in parsedActivity.descriptiveImages)
            {
                // The prefix is written back into the parsed object, so each parsed object should
                // go through a builder only once, or the path is prefixed twice.
                i.image = "Textures/Icons/" + i.image;
                descriptiveImages.Add(ParseSpriteAnswer(i.image));
            }
            info = new ClickOnAnswerActivityInfo(
               parsedActivity.id, parsedActivity.question, parsedActivity.timer, parsedActivity.correctAmount,
                   parsedActivity.wrongAmount, descriptiveImages.ToArray());
        }
        else
        {
            info = new ClickOnAnswerActivityInfo(parsedActivity.id, parsedActivity.question, parsedActivity.timer, parsedActivity.correctAmount,
                    parsedActivity.wrongAmount, null);
        }

        LoadAnswersToAnswerActivity(info, parsedActivity);
        return info;
    }
    
    private static ActivityInfo ParseDragToMatch(ParsedJSONActivityInfo parsedActivity)
    {
        DragToMatchActivityInfo info = 
            new DragToMatchActivityInfo(parsedActivity.id, parsedActivity.question, parsedActivity.timer, parsedActivity.correctAmount, 
                    parsedActivity.wrongAmount);

        List<SpriteOrTextAnswer> correctAnswers= new List<SpriteOrTextAnswer>();
        List<SpriteOrTextAnswer> wrongAnswers = new List<SpriteOrTextAnswer>();
        
        // Image entries become Textures/Icons/ paths and text entries are used as is; both then go
        // through ParseSingleTextOrSpriteAnswer.
        foreach(ParsedJSONcorrectAnswers c in parsedActivity.correctAnswers){
            string correctAnswerAsString;
            if(c.image != null){
                c.image = "Textures/Icons/" + c.image;
                correctAnswerAsString = c.image;
            } else {
                correctAnswerAsString = c.text;
            }
            
            bool isSprite=false;
            object correctAnswer = ParseSingleTextOrSpriteAnswer(correctAnswerAsString, out isSprite);
            if (isSprite)
            {
                correctAnswers.Add(new SpriteOrTextAnswer((Sprite)correctAnswer));
            }
            else
            {
                correctAnswers.Add(new SpriteOrTextAnswer((string)correctAnswer));
            }
        }

        
        foreach(ParsedJSONwrongAnswers w in parsedActivity.wrongAnswers){
            string wrongAnswerAsString;
            if (w.image != null)
            {
                w.image = "Textures/Icons/" + w.image;
                wrongAnswerAsString = w.image;
            }
            else
            {
                wrongAnswerAsString = w.text;
            }

            bool isSprite = false;
            object wrongAnswer = ParseSingleTextOrSpriteAnswer(wrongAnswerAsString, out isSprite);
            if (isSprite)
            {
                wrongAnswers.Add(new SpriteOrTextAnswer((Sprite)wrongAnswer));
            }
            else
            {
                wrongAnswers.Add(new SpriteOrTextAnswer((string)wrongAnswer));
            }
        }

        // Pairs each correct answer with the wrong answer at the same position, so wrongAnswers
        // must have at least as many entries as correctAnswers; extra wrong answers are ignored.
        for (int pos = 0; pos < correctAnswers.Count; pos++)
        {
            info.AddDragAnswer(correctAnswers[pos], wrongAnswers[pos]);
        }

        return info;
    }
    
    private static ActivityInfo ParseOrder(ParsedJSONActivityInfo parsedActivity)
    {
        OrderActivityInfo info;

        // Only the first descriptive image is passed on, though every listed image is loaded.
        if (parsedActivity.descriptiveImages != null && parsedActivity.descriptiveImages.Length > 0)
        {
            List<Sprite> descriptiveImages = new List<Sprite>();
            foreach (ParsedJSONdescriptiveImages i in parsedActivity.descriptiveImages)
            {
                i.image = "Textures/Icons/" + i.image;
                descriptiveImages.Add(ParseSpriteAnswer(i.image));
            }

            info = new OrderActivityInfo(parsedActivity.id, parsedActivity.question, parsedActivity.timer, descriptiveImages[0],
                parsedActivity.matchAmount);
        }
        else
        {
            info = new OrderActivityInfo(parsedActivity.id, parsedActivity.question, parsedActivity.timer, null,
                parsedActivity.matchAmount);
        }
        foreach(ParsedJSONcorrectAnswers c in parsedActivity.correctAnswers){
            string correctAnswerAsString;
            if(c.image != null){
                c.image = "Textures/Icons/" + c.image;
                correctAnswerAsString = c.image;
            } else {
                correctAnswerAsString = c.text;
            }
            bool isSprite=false;
            object correctAnswer = ParseSingleTextOrSpriteAnswer(correctAnswerAsString, out isSprite);
            SpriteOrTextAnswer finalCorrectAnswer;
            if (isSprite)
            {
                finalCorrectAnswer = new SpriteOrTextAnswer((Sprite)correctAnswer);
            }
            else
            {
                finalCorrectAnswer = new SpriteOrTextAnswer((string)correctAnswer);
            }
            // Correct answers are added in their listed order.
            info.AddDragAnswer(finalCorrectAnswer);
        }

        return info;

    }
    
    private static void LoadAnswersToAnswerActivity(AnswerActivityInfo info, ParsedJSONActivityInfo parsedActivity)
    {
        // Keys are answer strings and values mark correctness, so a correct and a wrong answer
        // with the same image path collapse to one entry that stays correct.
        Dictionary<string, bool> answerDictionary= new Dictionary<string, bool>();

        foreach(ParsedJSONcorrectAnswers c in parsedActivity.correctAnswers){
            if (c.image != null)
            {
                Debug.Log(c.image);
                c.image = "Textures/Icons/" + c.image;
                if (!answerDictionary.ContainsKey(c.image))
                {
                    answerDictionary.Add(c.image, true);
                }
                else{
                    Debug.Log("ELSE");
                }

            }
            else
            {
                // Text answers are not checked for duplicates, so two equal text answers, or a
                // text equal to an existing key, make Add throw.
                answerDictionary.Add(c.text, true);
            }
        }
        foreach (ParsedJSONwrongAnswers w in parsedActivity.wrongAnswers)
        {
            if (w.image != null)
            {
                w.image = "Textures/Icons/" + w.image;
                if (!answerDictionary.ContainsKey(w.image))
                {
                    answerDictionary.Add(w.image, false);
                }
                else
                {
                    Debug.Log("ELSE");
                }
            }
            else
            {
                answerDictionary.Add(w.text, false);
            }
        }
        
        // Each unique answer is resolved to a sprite or text and added with its correctness flag.
        foreach(KeyValuePair<string,bool> answer in answerDictionary){
            bool isSprite=false;
            object answerObject = ParseSingleTextOrSpriteAnswer(answer.Key, out isSprite);
            if (isSprite)
            {
                info.AddAnswer((Sprite)answerObject, answer.Value);
            }
            else
            {
                info.AddAnswer((string)answerObject, answer.Value);
            }
        }
    }

    private static object ParseSingleTextOrSpriteAnswer(string answer, out bool isSprite)
    {
        isSprite = false;
        object ret = null;
        // A value wrapped in single quotes is forced to text, so 'cat' becomes cat without a
        // sprite lookup; otherwise a sprite is loaded from Resources, and the raw string is used
        // when none exists.
        if(answer.StartsWith("'") && answer.EndsWith("'")){
            ret = answer.Substring(1, answer.Length - 2);
        } else {
            ret = ParseSpriteAnswer(answer);
            if(ret == null){
                ret = answer;
            } else {
                isSprite = true;
            }
        }
        return ret;
    }
	
	/// <summary>
	/// Resources.Load takes a path relative to a Resources folder, without the file extension.
	/// </summary>
	private static Sprite ParseSpriteAnswer(string answer){
        return Resources.Load<Sprite>(answer);
    }
}
