/*
 * Holds shared constants: in-app product SKUs, a mediation test switch and the scene names used
 * for loading. NextScene keeps no field of its own; it reads and writes the "area_next_level"
 * PlayerPrefs key, so the chosen scene outlives scene loads.
 */
using System;
using UnityEngine;

public class CoreConfig
{
    public const string GOOGLE_PUBLIC_KEY =
        "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    public const bool IS_TEST_MEDIATION = false;

    public const string SKU_99 = "com.zalvobex.hunter.story.rpg99";
    public const string SKU_199 = "com.zalvobex.hunter.story.rpg199";
    public const string SKU_299 = "com.zalvobex.hunter.story.rpg299";
    public const string SKU_399 = "com.zalvobex.hunter.story.rpg399";
    public const string SKU_499 = "com.zalvobex.hunter.story.rpg499";
    public const string SKU_599 = "com.zalvobex.hunter.story.rpg599";

    public static DateTime startTime;

    public const string INTRO_SCENE = "StartScene";
    public const string GAME_SCENE = "desert_scene";
    public const string HOME_SCENE = "Home";
    public const string TUTORIAL_SCENE = "TutorialScene";
    public const string LOADING_SCENE = "LoadScene";

    /// <summary>
    /// Every get goes back to PlayerPrefs, so it returns whatever value was last set under that
    /// key.
    /// </summary>
    public static string NextScene
    {
        set
        {
            PlayerPrefs.SetString("area_next_level", value);
        }
        get
        {
            return PlayerPrefs.GetString("area_next_level");
        }
    }

    private string _nextScene;

    private static string _nextSceneName;
}
