using System.Collections.Generic;
using UnityEngine;
using static Play.Build;

namespace Play
{
    /// <summary>
    /// The "Game" scene, loaded beside the map by a chapter's Play: the activity factory with one
    /// prefab per activity type, the level (ActivityLevel and GameLevel), the player's figures, the
    /// cave, the HUD (progress bar, timer, pause, ready sign, bonus) and the two victory screens.
    /// </summary>
    public static class GameScene
    {
        public const int LimitBoundsLayer = 8;

        public static void Build()
        {
            GameObject root = new GameObject("Game");
            root.SetActive(false);
            Camera camera = Child(root, "Camera").AddComponent<Camera>();
            Child(root, "ActivityFactory").AddComponent<ActivityFactory>().activityPrefabList =
                new[] { ClickOnAnswer(), DragToMatch(), Launched(), Order() };

            GameObject levelObject = Child(root, "Level");
            ActivityLevel level = levelObject.AddComponent<ActivityLevel>();
            GameLevel game = levelObject.AddComponent<GameLevel>();
            Set(level, "scoreToStars", new[] { 3, 6, 9, 12, 15 });
            level.guiCamera = level.gamePlayCamera = camera;
            level.activityContainerOwner = Child(levelObject, "Activities").transform;

            game.player = Child(levelObject, "Player", -5, -2);
            Animated(game.player, "Cebola");
            Animated(game.player, "Monica");
            game.CaveElements = Child(levelObject, "Cave");
            foreach (string part in new[] { "drop", "drop2", "cave_stalactits", "cave_stalactits2", "bat_flying", "bat_flying2", "bat_flying3" })
                Animated(game.CaveElements, part);
            game.RopeAndTools = Child(levelObject, "RopeAndTools");
            game.feedBackAnimator = Animated(levelObject, "Feedback");

            GameObject hud = Child(levelObject, "HUD");
            game.ProgressBar = Child(hud, "ProgressBar", 0, 4);
            game.ProgressBar.AddComponent<UIProgressBar>();
            ProgressBarBehavior bar = game.ProgressBar.AddComponent<ProgressBarBehavior>();
            bar.bar = Child(game.ProgressBar, "Fill").AddComponent<UITexture>();
            bar.bonusStar = Animated(game.ProgressBar, "BonusStar").gameObject;
            Child(bar.bonusStar, "Star");
            Inactive(bar.bonusStar, "Shine");
            bar.fireworks = Animated(game.ProgressBar, "Fireworks").gameObject;
            level.progressBarContainer = game.ProgressBar.transform;

            game.Timer = Child(hud, "Timer", 5, 4);
            level.timerContainer = game.Timer.AddComponent<TimerBehavior>();
            Set(level.timerContainer, "timer", Label(game.Timer, "Label", ""));
            UIButton pause = Button(hud, "PauseButton", -5, 4).Wire(level, "OnClickPlay");
            game.PauseButton = pause.gameObject;
            game.bonusElm = Child(hud, "Bonus");
            level.readyGO = Label(hud, "Ready", "Ready?").gameObject;
            level.bigBonus = Inactive(hud, "BigBonus");
            level.bigBonus.AddComponent<Animator>();
            level.bonusScreenEffect = Inactive(hud, "BonusEffect");
            level.flames = Child(hud, "Flames");

            game.victoryScreenScript = Victory(levelObject, "VictoryScreen", game);
            game.victoryScreen = Victory(levelObject, "VictoryScreen2", game).gameObject;

            GameObject popups = Child(levelObject, "Popup Control");
            level.popupCtrl = popups.AddComponent<PopupControlBehaviour>();
            level.popupCtrl.Gameplay = true;
            PauseBehavior pauseBehaviour;
            GameObject pausePopup = MapScene.Settings("Pause", out pauseBehaviour);
            Button(pausePopup, "Menu").Wire(pauseBehaviour, "OnReturnToMenu");
            level.popupCtrl.GenericPopups = new[] { pausePopup };

            root.SetActive(true);
        }

        static VictoryScreen Victory(GameObject parent, string name, GameLevel game)
        {
            GameObject screen = Inactive(parent, name);
            VictoryScreen victory = screen.AddComponent<VictoryScreen>();
            Set(victory, "Monica", MapScene.Figure(screen, "Monica", false));
            Set(victory, "Cebola", MapScene.Figure(screen, "Cebola", false));
            Set(victory, "bonus", Label(screen, "Bonus", "Bonus!").gameObject);
            Set(victory, "fireworks", Animated(screen, "Fireworks").gameObject);
            Set(victory, "bar", Child(screen, "Bar").AddComponent<UIProgressBar>());
            Set(victory, "barValue", Label(screen, "BarValue", ""));
            Set(victory, "scoreValue", Label(screen, "Score", ""));
            Button(screen, "Close").Wire(game, "OnCloseEndScreen");
            Button(screen, "Restart").Wire(game, "RestartButton");
            Button(screen, "Replay").Wire(game, "Reload");
            return victory;
        }

        // ----- the activity prefabs, each named after its mechanic -----

        static T Activity<T>(string name, out GameObject prefab) where T : Activity
        {
            prefab = Host.Prefab(name);
            T activity = prefab.AddComponent<T>();
            prefab.AddComponent<CorrectAnswerFeedbackFactory>().goodFeedbackPrefab = Mark("Burst", "star");
            CountdownIntroAnimation intro = Child(prefab, "Intro").AddComponent<CountdownIntroAnimation>();
            intro.textLabel = Text(intro.gameObject, "Text", "3");
            FlashingTextOutroAnimation outro = Child(prefab, "Outro").AddComponent<FlashingTextOutroAnimation>();
            outro.textLabel = Text(outro.gameObject, "FlashText", "");
            outro.textLabel.gameObject.SetActive(false);
            activity.introAnimation = intro;
            activity.outroVictoryAnimation = outro;
            return activity;
        }

        static GameObject Mark(string name, string icon)
        {
            GameObject mark = Host.Prefab(name);
            mark.AddComponent<SpriteRenderer>().sprite = icon == null ? null : Sprite("Textures/Icons/" + icon);
            return mark;
        }

        static GameObject Answer<T>(string name, bool text, bool body = false) where T : Component
        {
            GameObject answer = Host.Prefab(name);
            if (text)
            {
                answer.AddComponent<MeshRenderer>();
                answer.AddComponent<TextMesh>().characterSize = 0.1f;
            }
            else answer.AddComponent<SpriteRenderer>();
            answer.AddComponent<BoxCollider>();
            if (body) answer.AddComponent<Rigidbody>();
            answer.AddComponent<T>();
            return answer;
        }

        static Transform[] Anchors(GameObject parent, string name, string prefix, int count, float x, float y, float dx, float dy)
        {
            GameObject group = Child(parent, name);
            Transform[] anchors = new Transform[count];
            for (int i = 0; i < count; i++) anchors[i] = Child(group, prefix + (i + 1), x + dx * i, y + dy * i).transform;
            return anchors;
        }

        static GameObject ClickOnAnswer()
        {
            GameObject prefab;
            ClickOnAnswerActivity activity = Activity<ClickOnAnswerActivity>("ClickOnAnswerActivity", out prefab);
            activity.questionText = Text(prefab, "Question", "", 0, 3);
            GameObject board = Child(prefab, "Board", -4, 0);
            Child(board, "LeftPanel");
            activity.descriptiveImageAnchor = Child(board, "DescriptiveImage").transform;
            GameObject pictures = Child(prefab, "DescriptiveLayouts", -4, 0);
            activity.descriptiveImageAnchorList = new List<GameObject>();
            foreach (int count in new[] { 1, 2, 4 })
            {
                GameObject layout = Child(pictures, "Pictures" + count);
                for (int i = 0; i < count; i++) Child(layout, "Picture" + (i + 1), 0, 1.5f - i).AddComponent<SpriteRenderer>();
                activity.descriptiveImageAnchorList.Add(layout);
            }
            GameObject layouts = Child(prefab, "AnswerLayouts");
            activity.positionAnchorPointsList = new List<GameObject>();
            foreach (string side in new[] { "Left", "Full" })
                foreach (int count in new[] { 2, 4, 6, 9 })
                {
                    GameObject layout = Child(layouts, side + count, side == "Left" ? 1 : -2, 0);
                    for (int i = 0; i < count; i++) Child(layout, "A" + (i + 1), (i % 3) * 2, 1.5f - (i / 3) * 1.5f);
                    activity.positionAnchorPointsList.Add(layout);
                }
            activity.correctAnswerWaypoint = Child(prefab, "CorrectAnswers", 5, -3).transform;
            activity.textAnswerPrefab = Answer<AnswerBehaviour>("TextAnswer", true);
            activity.spriteAnswerPrefab = Answer<AnswerBehaviour>("SpriteAnswer", false);
            activity.wrongPrefab = Mark("Wrong", "square");
            return prefab;
        }

        static GameObject DragToMatch()
        {
            GameObject prefab;
            DragToMatchActivity activity = Activity<DragToMatchActivity>("DragToMatchActivity", out prefab);
            activity.questionText = Text(prefab, "Question", "", 0, 3);
            activity.draggablePositionAnchorPoints = Anchors(prefab, "DragAnchors", "D", 4, -4, -2, 0, 0);
            activity.droppablePositionAnchorPoints = Anchors(prefab, "DropAnchors", "P", 4, -3, 1, 2, 0);
            activity.droppablePositionAnchorPointsText = Anchors(prefab, "DropTextAnchors", "T", 4, -3, 1, 2, 0);
            activity.dragMatchPrefab = Answer<MatchBehaviour>("DragItem", false);
            activity.dropMatchPrefab = Answer<MatchBehaviour>("DropItem", false);
            activity.dragMatchPrefabText = Answer<MatchBehaviour>("DragText", true);
            activity.dropMatchPrefabText = Answer<MatchBehaviour>("DropText", true);
            return prefab;
        }

        static GameObject Launched()
        {
            GameObject prefab;
            LaunchedAnswerActivity activity = Activity<LaunchedAnswerActivity>("LaunchedAnswerActivity", out prefab);
            activity.questionText = Text(prefab, "Question", "", 0, 3);
            AnswerLauncher launcher = Child(prefab, "Launcher", 0, -3).AddComponent<AnswerLauncher>();
            launcher.minLaunchPosition = new Vector2(-4, 0);
            launcher.maxLaunchPosition = new Vector2(4, 0);
            launcher.minLaunchSpeed = new Vector2(0.5f, 8);
            launcher.maxLaunchSpeed = new Vector2(1.5f, 10);
            launcher.minLaunchDelay = 1;
            launcher.maxLaunchDelay = 2;
            activity.answerLauncher = launcher;
            GameObject bounds = Child(prefab, "LimitBounds");
            bounds.layer = LimitBoundsLayer;
            BoxCollider box = bounds.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(14, 12, 10);
            activity.textAnswerPrefab = Answer<LaunchedAnswerBehaviour>("LaunchedText", true, true);
            activity.spriteAnswerPrefab = Answer<LaunchedAnswerBehaviour>("LaunchedSprite", false, true);
            activity.wrongPrefab = Mark("Wrong", "square");
            return prefab;
        }

        static GameObject Order()
        {
            GameObject prefab;
            OrderActivity activity = Activity<OrderActivity>("OrderActivity", out prefab);
            activity.questionText = Text(prefab, "Question", "", 0, 3);
            activity.draggablePositionAnchorPoints = Anchors(prefab, "DragAnchors", "D", 4, -3, -2.5f, 2, 0);
            activity.droppablePositionAnchorPoints = Anchors(prefab, "Slots", "S", 4, -4, 0, 2, 0);
            activity.descriptiveImageAnchor = Child(prefab, "DescriptiveImage", 0, 1.8f).transform;
            activity.frame = Sprite("Textures/frame");
            activity.hud = Sprite("Textures/frame");
            activity.descriptiveImagePrefab = Mark("Picture", null);
            activity.dragMatchPrefab = Answer<OrderBehavior>("OrderText", true);
            activity.dropMatchPrefab = Answer<OrderBehavior>("OrderItem", false);
            return prefab;
        }
    }
}
