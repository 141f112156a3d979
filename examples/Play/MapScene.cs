using System.Collections.Generic;
using UnityEngine;
using static Play.Build;

namespace Play
{
    /// <summary>
    /// The "Map" scene: the world buttons under the map panel, the map's avatars, and the popup
    /// control with the splash, character selection, sound settings and chapter popup, plus the
    /// message, alert and life popups that other callers show.
    /// </summary>
    public static class MapScene
    {
        public const int Chapters = 3;

        public static void Build()
        {
            GameObject root = new GameObject("Map");
            root.SetActive(false);
            SelectLevelSceneManager manager = root.AddComponent<SelectLevelSceneManager>();

            GameObject camera = Child(root, "Camera");
            camera.AddComponent<Camera>().orthographicSize = 1;
            camera.AddComponent<UICamera>();

            GameObject map = Child(camera, "MapPanel");
            MapPanelBehaviour mapPanel = map.AddComponent<MapPanelBehaviour>();
            mapPanel.MapCamera = camera.GetComponent<Camera>();
            GameObject panel = Child(map, "Panel");
            manager.mapPanel = panel.AddComponent<UIPanel>();
            UIAtlas atlas = Atlas();
            for (int way = 1; way <= 2; way++)
            {
                UIButton button = Button(panel, "World" + way, way * 0.5f - 0.75f);
                button.gameObject.AddComponent<LevelButtonBehaviour>().Way = way;
                UISprite icon = Child(button.gameObject, "Icon").AddComponent<UISprite>();
                icon.atlas = atlas;
                icon.spriteName = "button";
            }

            GameObject avatars = Child(map, "Avatar", 0, -0.5f);
            manager.avatars = new List<GameObject> { Figure(avatars, "Monica", false), Figure(avatars, "Cebola", false) };
            Button(avatars, "Character").Wire(manager, "loadCharacterScreen");
            manager.FramePlayer = PictureFrame();

            GameObject center = Child(map, "CenterGUI");
            mapPanel.CenterGUI = center.transform;
            PopupControlBehaviour popups = Child(center, "Popup Control").AddComponent<PopupControlBehaviour>();
            manager.PopupControl = popups;
            popups.GenericPopups = new[] { Splash(), SelectCharacter(manager), Settings(), LevelGoals() };
            popups.Popup = MessagePopup(atlas);
            popups.AlertPopup = AlertPopup();
            popups.LifePopup = LifePopup();

            root.SetActive(true);
        }

        /// <summary>A character's picture, its sprite named after it.</summary>
        public static GameObject Figure(GameObject parent, string name, bool active)
        {
            GameObject figure = Child(parent, name);
            figure.AddComponent<UISprite>().spriteName = name.ToLowerInvariant();
            figure.SetActive(active);
            return figure;
        }

        static UIAtlas Atlas()
        {
            UIAtlas atlas = Host.Prefab("MapAtlas").AddComponent<UIAtlas>();
            atlas.spriteList.Add(new UISpriteData { name = "button", width = 120, height = 120 });
            atlas.spriteList.Add(new UISpriteData { name = "button_pressed", width = 110, height = 110 });
            atlas.spriteList.Add(new UISpriteData { name = "button_off", width = 100, height = 100 });
            atlas.spriteList.Add(new UISpriteData { name = "coin", width = 60, height = 40 });
            atlas.spriteList.Add(new UISpriteData { name = "life", width = 240, height = 240 });
            return atlas;
        }

        static GameObject PictureFrame()
        {
            GameObject frame = Host.Prefab("PictureFrame");
            frame.AddComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Textures/frame");
            Child(frame, "Avatar").AddComponent<UITexture>();
            return frame;
        }

        static GameObject Splash()
        {
            GameObject splash = Host.Prefab("Splash");
            SplashBehavior behaviour = splash.AddComponent<SplashBehavior>();
            behaviour.label = Label(splash, "Label", "Touch Play to start").gameObject;
            Button(splash, "Play").Wire(behaviour, "OnClickPlay");
            Button(splash, "Settings").Wire(behaviour, "openPopUp");
            return splash;
        }

        static GameObject SelectCharacter(SelectLevelSceneManager manager)
        {
            GameObject popup = Host.Prefab("SelectCharacter");
            SelectCharacterBehavior behaviour = popup.AddComponent<SelectCharacterBehavior>();
            GameObject monica = Figure(popup, "Monica", false), cebola = Figure(popup, "Cebola", false);
            UIButton play = Button(popup, "Play").Wire(behaviour, "OnClickPlay").Wire(manager, "switchAvatar");
            play.gameObject.SetActive(false);
            Button(popup, "MonicaButton").Wire(behaviour, "OnClickSelect", monica, cebola, play.gameObject);
            Button(popup, "CebolaButton").Wire(behaviour, "OnClickSelect", cebola, monica, play.gameObject);
            Button(popup, "Back").Wire(behaviour, "backToSplash");
            Button(popup, "Settings").Wire(behaviour, "openPopUp");
            return popup;
        }

        /// <summary>The sound settings; the pause popup of the game scene is built the same way.</summary>
        public static GameObject Settings<T>(string name, out T behaviour) where T : ConfigurationBehavior
        {
            GameObject popup = Host.Prefab(name);
            behaviour = popup.AddComponent<T>();
            behaviour.musicMark = Figure(popup, "MusicMark", true);
            behaviour.soundMark = Figure(popup, "SoundMark", true);
            Set(behaviour, "musicChannel", 0);
            Set(behaviour, "sfxChannel", 1);
            Button(popup, "Music").Wire(behaviour, "MuteMusic");
            Button(popup, "Sound").Wire(behaviour, "MuteSound");
            Button(popup, "Close").Wire(behaviour, "OnClose");
            return popup;
        }

        static GameObject Settings()
        {
            ConfigurationBehavior behaviour;
            return Settings("Settings", out behaviour);
        }

        static GameObject LevelGoals()
        {
            GameObject popup = Host.Prefab("LevelGoals");
            LevelGoalsController goals = popup.AddComponent<LevelGoalsController>();
            Label(Child(popup, "Objectives"), "Score", "");
            GameObject characters = Child(popup, "Characters");
            GameObject monica = Child(characters, "Monica"), cebola = Child(characters, "Cebola");
            foreach (string part in new[] { "On", "Off" })
            {
                Figure(monica, "Monica" + part, true);
                Figure(cebola, "Cebola" + part, true);
            }
            Label(monica, "LabelMonica", "Monica");
            Label(cebola, "LabelCebola", "Cebola");
            goals.characters = new List<GameObject> { monica, cebola };

            goals.progressBars = new List<ProgressBarBehavior>();
            Texture on = Resources.Load<Texture2D>("Textures/star_on"), off = Resources.Load<Texture2D>("Textures/star_off");
            for (int i = 1; i <= Chapters; i++)
            {
                UIButton chapter = Button(popup, "Atividade#" + i + "#", 0, -0.3f * i);
                chapter.Wire(goals, "OnClickPlay", chapter.gameObject);
                goals.progressBars.Add(ChapterBar(chapter.gameObject, i, on, off));
            }
            Button(popup, "Close").Wire(goals, "OnCloseButtonClick");
            Button(popup, "Settings").Wire(goals, "openPopUp");
            return popup;
        }

        static ProgressBarBehavior ChapterBar(GameObject chapter, int number, Texture on, Texture off)
        {
            GameObject barObject = Child(chapter, "Bar");
            barObject.AddComponent<UIProgressBar>();
            ProgressBarBehavior bar = barObject.AddComponent<ProgressBarBehavior>();
            bar.bar = Child(barObject, "Fill").AddComponent<UITexture>();
            bar.label = Label(barObject, "Points", "0 PTS");
            bar.chapNumb = Label(barObject, "Number", number.ToString());
            bar.playElm = Child(barObject, "Play");
            bar.playElm.AddComponent<UISprite>().spriteName = "play";
            bar.blockedElm = Child(barObject, "Lock");
            bar.blockedElm.AddComponent<UISprite>().spriteName = "lock";
            bar.blockedElm.AddComponent<UITexture>();
            bar.unlockElm = Inactive(barObject, "Unlock");
            bar.unlockElm.AddComponent<Animator>().enabled = false;
            GameObject stars = Child(barObject, "Stars");
            bar.stars = stars.AddComponent<StarsLogic>();
            bar.stars.StarObtained = on;
            bar.stars.StarMissing = off;
            bar.stars.stars = new UITexture[5];
            for (int i = 0; i < 5; i++) bar.stars.stars[i] = Child(stars, "Star" + (i + 1)).AddComponent<UITexture>();
            return bar;
        }

        static GameObject MessagePopup(UIAtlas atlas)
        {
            GameObject popup = Host.Prefab("Popup");
            UIPopup behaviour = popup.AddComponent<UIPopup>();
            popup.AddComponent<UIAnchor>();
            popup.AddComponent<UIPanel>();
            behaviour.MinTextBaseHeight = 100;
            Label(popup, "Title", "");
            GameObject background = Child(popup, "Background");
            Child(background, "Base");
            Child(background, "Graves");
            GameObject text = Child(popup, "Text");
            Label(text, "Label", "");
            Child(text, "Base");
            Child(popup, "Images").AddComponent<UIGrid>().cellWidth = 120;
            foreach (string name in new[] { "Button1", "Button2" })
            {
                GameObject button = Child(popup, name);
                button.AddComponent<BoxCollider>();
                button.AddComponent<PopupClickDelegateBehaviour>();
                Label(button, "Label", "");
                Child(button, "Background").transform.localScale = new Vector3(100, 60, 1);
            }
            Child(popup, "CloseButton").AddComponent<PopupCloseButtonBehaviour>();

            GameObject image = Host.Prefab("Image");
            Child(image, "Sprite").AddComponent<UISprite>().atlas = atlas;
            Label(image, "Label", "");
            behaviour.ImagePrefab = image;
            return popup;
        }

        static GameObject AlertPopup()
        {
            GameObject popup = Host.Prefab("AlertPopup");
            UIAlertPopup behaviour = popup.AddComponent<UIAlertPopup>();
            popup.AddComponent<UIAnchor>();
            GameObject frame = Child(popup, "Popup");
            Label(Child(frame, "Title"), "Label", "");
            Child(frame, "Background");
            Label(frame, "Message", "");
            Child(frame, "Base").AddComponent<UISprite>();
            GameObject menu = Child(frame, "Menu");
            Button(menu, "Button1", -100).Wire(behaviour, "OnButton1Click").Wire(behaviour, "OnCloseButtonClick");
            Button(menu, "Button2", 100).Wire(behaviour, "OnButton2Click").Wire(behaviour, "OnCloseButtonClick");
            foreach (Transform button in menu.transform) Label(button.gameObject, "Label", "");
            return popup;
        }

        static GameObject LifePopup()
        {
            GameObject popup = Host.Prefab("LifePopup");
            LifePopup behaviour = popup.AddComponent<LifePopup>();
            Label(popup, "Message", "No lives left");
            behaviour.retryElement = Inactive(popup, "Retry");
            Label(behaviour.retryElement, "Label", "Try again");
            Button(popup, "Close").Wire(behaviour, "OnCloseButtonClick");
            return popup;
        }
    }
}
