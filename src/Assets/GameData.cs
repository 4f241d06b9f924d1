using UnityEngine;

namespace Assets
{
    /// <summary>
    /// Counts the games started and the games finished. The counters start from the values kept in
    /// PlayerPrefs, so they last across runs as the scores do.
    /// </summary>
    public static class GameData
    {
        public static int start_game_count = PlayerPrefs.GetInt("start_game_count");
        public static int game_count = PlayerPrefs.GetInt("game_count");

        public static void CheckStartOfGame()
        {
            PlayerPrefs.SetInt("start_game_count", start_game_count);
            PlayerPrefs.Save();
        }

        public static void CheckGameCount()
        {
            PlayerPrefs.SetInt("game_count", game_count);
            PlayerPrefs.Save();
        }
    }
}
