/*
 * Caps the frame rate at 60 in Awake. In Start it applies the quality choice stored in RpgData,
 * mapping LOW, MID and HIGH to Unity quality levels 0, 1 and 2 from the project's quality
 * settings.
 */
using UnityEngine;

public class QualityController : MonoBehaviour
{
    public enum LevelOfQuality
    {
        LOW = 0,
        MID = 1,
        HIGH = 2
    };

    private const int highDistance = 150;
    private const int midistance = 100;
    private const int lowDistance = 50;

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        ChooseQuality(RpgData.QualityLevel);
    }

    void ChooseQuality(LevelOfQuality levelOfQuality)
    {
        switch (levelOfQuality)
        {
            case LevelOfQuality.LOW:
                QualitySettings.SetQualityLevel(0);
                break;
            case LevelOfQuality.MID:
                QualitySettings.SetQualityLevel(1);
                break;
            case LevelOfQuality.HIGH:
                QualitySettings.SetQualityLevel(2);
                break;
            // Reached only when a value outside 0 to 2 has been cast to the enum; the quality
            // level is then left unchanged.
            default:
                Debug.LogError("No such LeveOfQuality");
                break;
        }
    }
}
