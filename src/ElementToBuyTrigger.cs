/*
 * Trigger zone for one purchasable item. It switches itself off at Start if the item is already
 * owned; otherwise it offers the item while the player stands inside. Entering sets the
 * controller's CurrentObject to elementToBuy and shows the info button, and leaving clears
 * CurrentObject and hides the button. elementIcon is hidden while the player is inside and shown
 * again on exit.
 */
#region

using UnityEngine;

#endregion

public class ElementToBuyTrigger : MonoBehaviour
{
    /// <summary>
    /// Must be the same object as the model of the matching ElementToBuy in
    /// BuyableObjectsController, because that controller finds the item by comparing references.
    /// </summary>
    public GameObject elementToBuy;
    public GameObject elementIcon;
    public enum HomeItemType
    {
        DECOR_SKELETON,
        DECOR_LAGUNA,
        DECOR_SHELTER,
        DECOR_ROCK,
        CHICKENS,
        SECOND_FLOOR,
        MIDDLE_TREES,
        STATUE_OF_MASTER_CHEE,
        TRAILER,
        DECORATION_1,
        DECORATION_2,
        SECOND_SECTION
    }
    public HomeItemType itemType;
    private void Start()
    {
        // Ownership is checked here only once; after that, IsBought is re-read on every enter and
        // exit.
        if (IsBought())
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Maps itemType to its RpgData flag; a value not listed falls to default and counts as not
    /// owned.
    /// </summary>
    bool IsBought()
    {
        bool isBought = false;
        switch (itemType)
        {
            case HomeItemType.DECOR_SKELETON :
                isBought = RpgData.Skeleton;
                break;
            case HomeItemType.DECOR_LAGUNA :
                isBought = RpgData.Laguna;
                break;
            case HomeItemType.DECOR_SHELTER :
                isBought =RpgData.Shelter;
                break;
            case HomeItemType.DECOR_ROCK :
                isBought =RpgData.Rock;
                break;
            case HomeItemType.CHICKENS:
                isBought =RpgData.Chickens;
                break;
            case HomeItemType.SECOND_FLOOR:
                isBought = RpgData.SecondFloor;
                break;
            case HomeItemType.MIDDLE_TREES:
                isBought = RpgData.MiddleTrees;
                break;
            case HomeItemType.STATUE_OF_MASTER_CHEE:
                isBought = RpgData.StatueOfMasterChee;
                break;
            case HomeItemType.TRAILER:
                isBought = RpgData.Trailer;
                break;
            case HomeItemType.DECORATION_1:
                isBought = RpgData.DecorationOne;
                break;
            case HomeItemType.DECORATION_2:
                isBought = RpgData.DecorationTwo;
                break;
            case HomeItemType.SECOND_SECTION:
                isBought = RpgData.SecondSection;
                break;
            default:
                break;
        }
        return isBought;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            if (!IsBought())
            {
                BuyableObjectsController.Instance.CurrentObject = elementToBuy;
                CanvasController.Instance.SetInfoButton(true);
                if (!IsBought() && elementIcon != null)
                {
                    elementIcon.SetActive(false);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            if (!IsBought())
            {
                // Clears CurrentObject without checking which item set it, so info and buy actions
                // stop finding an item once the player leaves.
                BuyableObjectsController.Instance.CurrentObject = null;
                CanvasController.Instance.SetInfoButton(false);
                if (!IsBought() && elementIcon != null)
                {
                    elementIcon.SetActive(true);
                }
            }
        }
    }
}
