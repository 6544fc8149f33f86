/*
 * Awards one-time mission badges: while enabled it listens to RpgData's mission and kill events,
 * checks whether the named mission is now complete, and if so grants the badge's coins and
 * experience and asks the canvas to show its notification. Badge definitions are a serialized list
 * looked up by MissionType, and Awake publishes the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class BadgesController : MonoBehaviour {

    public const int KILL_NUMBER = 10;

    /// <summary>
    /// Per-badge settings edited in the inspector: localisation keys for title and description, an
    /// image, and the experience and coin reward.
    /// </summary>
    [System.Serializable]
    public class BadgeData
    {
        public MissionType type;
        public string titleKey;
        public string descriptionKey;
        public Sprite image;
        [Header("Reward")]
        public int experiance;
        public int coins;
    }

    public enum MissionType
    {
        KILLED_FIRST,
        KILLED_20,
        REACHED_50,
        REACHED_100,
        RISE_CUB,
        RELEASE_CUB,
        OPEN_ROCK,
        OPEN_LAGUNA,
        OPEN_SHELTER,
        OPEN_SKELETON,
        TUTORIAL,
        FIND_MATE,
        NONE
    }

    public static BadgesController Instance;

    public List<BadgeData> BadgeDatas = new List<BadgeData>();

    /// <summary>
    /// Linear search returning the first entry with a matching type, or null when there is none;
    /// later entries of the same type are never reached.
    /// </summary>
    public BadgeData GetBadgetData(MissionType type)
    {
        foreach (BadgeData data in BadgeDatas)
        {
            if (data.type == type)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Answers whether a mission's condition holds now; for the two level missions it also sets the
    /// matching reached flag in RpgData as a side effect. Kill missions fall to default and return
    /// false here, since OnKillEnemy handles them.
    /// </summary>
    public bool IsCompleted(MissionType missionType)
    {
        switch (missionType)
        {
            case MissionType.REACHED_50:
                if (RpgPlayerController.Instance.RPGSYS.CurrentLevel >= 50)
                {
                    RpgData.IsAlreadyReached50Lvl = true;
                    return true;
                } else
                {
                    return false;
                }
            case MissionType.REACHED_100:
                if (RpgPlayerController.Instance.RPGSYS.CurrentLevel >= 100)
                {
                    RpgData.IsAlreadyReached100Lvl = true;
                    return true;
                } else
                {
                    return false;
                }
            case MissionType.RISE_CUB:
                // Exact match: true at one raised cub but false at two, so this passes only while
                // the count is 1; RELEASE_CUB below works the same way.
                return RpgData.TotalCubsRised == 1;
            case MissionType.RELEASE_CUB:
                return RpgData.TotalCubsReleased == 1;
            case MissionType.OPEN_ROCK:
                return RpgData.Rock;
            case MissionType.OPEN_LAGUNA:
                return RpgData.Laguna;
            case MissionType.OPEN_SHELTER:
                return RpgData.Shelter;
            case MissionType.OPEN_SKELETON:
                return RpgData.Skeleton;
            case MissionType.TUTORIAL:
                return RpgData.Tutorial;
            case MissionType.FIND_MATE:
                return RpgData.FindMate;
            default:
                return false;
        }
    }

    /// <summary>
    /// Inclusive threshold, e.g. 12 kills satisfies a count of 10.
    /// </summary>
    public bool IsCompletedKiled(int count)
    {
        return RpgData.TotalKilled >= count;
    }

    /// <summary>
    /// Subscribes to static RpgData events; OnDisable removes the same handlers, so a disabled
    /// controller keeps no subscription and awards nothing.
    /// </summary>
    private void OnEnable()
    {
        RpgData.OnMissionStatsChanged += OnMissionStatsChanged;
        RpgData.OnKillEnemy += OnKillEnemy;
    }

    void Awake()
    {
        Instance = this;
    }

    private void OnMissionStatsChanged(MissionType missionType)
    {
        if (IsCompleted(missionType))
        {
            var data = GetBadgetData(missionType);
            RewardForCompletion(data);
            Debug.Log("[BadgeController] : show badge");
            CanvasController.Instance.ShowBadgeNotification(data);
        }
    }

    /// <summary>
    /// Exact equality means each kill badge fires once, on the first and the twentieth kill; each
    /// mission answers only its own call.
    /// </summary>
    private void OnKillEnemy(MissionType missionType, int totalNumber)
    {
        if (missionType == MissionType.KILLED_FIRST && RpgData.TotalKilled == 1)
        {
            var data = GetBadgetData(MissionType.KILLED_FIRST);
            RewardForCompletion(data);
            CanvasController.Instance.ShowBadgeNotification(data);
        }

        if (missionType == MissionType.KILLED_20 && RpgData.TotalKilled == 20)
        {
            var data = GetBadgetData(MissionType.KILLED_20);
            RewardForCompletion(data);
            CanvasController.Instance.ShowBadgeNotification(data);
        }
    }

    /// <summary>
    /// Adds the badge's coins through RpgData and its experience to the player's RPG system.
    /// </summary>
    private void RewardForCompletion(BadgeData data)
    {
        RpgData.AddCoins(data.coins);
        RpgPlayerController.Instance.RPGSYS.IncXp(data.experiance);
    }

    private void OnDisable()
    {
        RpgData.OnMissionStatsChanged -= OnMissionStatsChanged;
        RpgData.OnKillEnemy -= OnKillEnemy;
    }
}
