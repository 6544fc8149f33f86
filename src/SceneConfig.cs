/*
 * Holds this scene's name and exposes the last awakened instance as I.
 */
using UnityEngine;

public class SceneConfig : MonoBehaviour
{

    public static SceneConfig I;

    public string SceneName;

    void Awake()
    {
        I = this;
    }
}
