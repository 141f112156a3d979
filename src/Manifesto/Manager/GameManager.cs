using UnityEngine;

namespace Manifesto.Manager
{
    /// <summary>
    /// The game state every scene shares, made on first use: the chosen player, the chapter to
    /// load, the flash text, the running scene and the worlds to mark or open.
    /// </summary>
    public class GameManager
    {
        private static GameManager instance;

        public static GameManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Null until a character is chosen.
        /// </summary>
        public string Player { get; set; }

        public string LevelJSONtoLoad { get; set; }

        public string flashText;

        /// <summary>
        /// The object of the running SceneManager.
        /// </summary>
        public GameObject CurrentScene { get; set; }

        public int CurrentLevel { get; set; }

        public int LevelMax { get; set; }

        /// <summary>
        /// The world whose chapter popup opens by itself when the map starts; 0 opens none.
        /// </summary>
        public int AutoOpenWorld { get; set; }

        /// <summary>
        /// Starts the chosen chapter of the world: the game scene loads beside the map, which the
        /// end screen and the pause popup destroy before they reload it.
        /// </summary>
        public void LoadLevel(int world)
        {
            CurrentLevel = world;
            Application.LoadLevelAdditive("Game");
        }

        /// <summary>
        /// Loads the map afresh; with restart, the world just played opens its chapters again.
        /// </summary>
        public void ReloadMap(bool restart)
        {
            AutoOpenWorld = restart ? CurrentLevel : 0;
            Application.LoadLevel("Map");
        }
    }
}
