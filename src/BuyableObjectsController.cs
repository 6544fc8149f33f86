/*
 * Sells a fixed set of scene items for coins and restores the ones already bought when the scene
 * starts. ElementToBuyTrigger writes an item's model into CurrentObject as the player enters its
 * zone. UI calls then show the item's details, preview it through its own camera, or buy it. A
 * purchase checks RpgData coins, sets the item's saved RpgData flag, deducts the price, hides the
 * purchase UI and reports an analytics event. Most items become visible when bought, but
 * secondSection works the other way: its model and trigger stay visible until it is bought and are
 * hidden after.
 */
#region

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class BuyableObjectsController : MonoBehaviour
{
    /// <summary>
    /// One purchasable item as set up in the Inspector; its model also serves as the identity that
    /// CurrentObject is compared against.
    /// </summary>
    [System.Serializable]
    public class ElementToBuy
    {
        public string nameKey;
        public int price;
        public string descriptionKey;
        public Sprite photo;
        public GameObject model;
        /// <summary>
        /// Zone the player walks into to start buying; Activate hides it once the item is owned.
        /// </summary>
        public GameObject trigger;
        /// <summary>
        /// Turned on by PreviewCurrentObject and off by ClosePreview; setDescription copies it into
        /// _currentPreviewCamera.
        /// </summary>
        public GameObject previewCamera;
    }
    public ElementToBuy skeleton;
    public ElementToBuy laguna;
    public ElementToBuy rock;
    public ElementToBuy shelter;
    public ElementToBuy chickens;
    public ElementToBuy secondFloor;
    public ElementToBuy middleTree;
    public ElementToBuy statueOfMasterChee;
    public ElementToBuy trailer;
    public ElementToBuy decoration1;
    public ElementToBuy decoration2;
    public ElementToBuy secondSection;

    /// <summary>
    /// ElementToBuyTrigger sets this to an item's model, or back to null; the methods below find
    /// the item by reference equality with this object.
    /// </summary>
    [HideInInspector]public GameObject CurrentObject;
    public GameObject notificator;
    /// <summary>
    /// Holds the preview camera of the item last shown by ShowInfoCurrentObject, so preview and
    /// close act on that item's camera even if CurrentObject changes in between.
    /// </summary>
    private GameObject _currentPreviewCamera;
    /// <summary>
    /// Assigned in Awake, so other components can use it from their Start or later; a second
    /// instance in a scene would replace the first.
    /// </summary>
    public static BuyableObjectsController Instance;
    private List<ElementToBuy> _elementToBuys = new List<ElementToBuy>(); 

    private void Awake()
    {
        Instance = this;     
    }

	void Start()
	{
	    // Only ShowInfoCurrentObject reads this list; the order matters only if two items share a
	    // model, since the first match wins.
	    _elementToBuys.Add(skeleton);
	    _elementToBuys.Add(laguna);
	    _elementToBuys.Add(rock);
	    _elementToBuys.Add(shelter);
	    _elementToBuys.Add(chickens);
        _elementToBuys.Add(secondFloor);
        _elementToBuys.Add(middleTree);
        _elementToBuys.Add(statueOfMasterChee);
        _elementToBuys.Add(trailer);
        _elementToBuys.Add(decoration1);
        _elementToBuys.Add(decoration2);
        _elementToBuys.Add(secondSection);

	    // Restores saved purchases: each owned item shows its model and hides its trigger, while
	    // unowned items keep the state they have in the scene.
	    if (RpgData.Rock)
	    {
	        Activate(rock);
	    }
	    if (RpgData.Laguna)
	    {
	        Activate(laguna);
	    }	 
	    if (RpgData.Shelter)
	    {
	        Activate(shelter);
	    }
	    if (RpgData.Skeleton)
	    {
	        Activate(skeleton);
	    }
	    if (RpgData.Chickens)
	    {
	        Activate(chickens);
	    }
        if (RpgData.SecondFloor)
        {
            Activate(secondFloor);
        }
        if (RpgData.MiddleTrees)
        {
            Activate(middleTree);
        }
        if (RpgData.StatueOfMasterChee)
        {
            Activate(statueOfMasterChee);
        }
        if (RpgData.Trailer)
        {
            Activate(trailer);
        }
        if (RpgData.DecorationOne)
        {
            Activate(decoration1);
        }
        if (RpgData.DecorationTwo)
        {
            Activate(decoration2);
        }
        // secondSection is inverted: while it is not owned, its model and trigger are forced
        // visible, and once it is owned both are hidden.
        if (!RpgData.SecondSection)
        {
            secondSection.trigger.SetActive(true);
            secondSection.model.SetActive(true);
        }
        else
        {
            secondSection.trigger.SetActive(false);
            secondSection.model.SetActive(false);
        }
	}
    /// <summary>
    /// Opens the info window first and then fills it from the item whose model equals
    /// CurrentObject; if nothing matches, the window opens without new content and
    /// _currentPreviewCamera keeps its old value.
    /// </summary>
    public void ShowInfoCurrentObject()
    {
        CanvasController.Instance.SetInfoWindow(true);
        foreach (var elementToBuy in _elementToBuys)
        {
            if (CurrentObject == elementToBuy.model)
            {
                setDescription(elementToBuy);
                return;
            }
        }
    }

    private void setDescription(ElementToBuy elem)
    {
        _currentPreviewCamera = elem.previewCamera;
        CanvasController.Instance.SetBuyableObjectDescription(elem);
    }
    /// <summary>
    /// ShowInfoCurrentObject must have found an item first, because _currentPreviewCamera is only
    /// set there and is used here without a check. Shows the camera and the model, then hides the
    /// info window.
    /// </summary>
    public void PreviewCurrentObject()
    {
        _currentPreviewCamera.SetActive(true);
        // The secondSection model is skipped because it is already visible while unbought, and
        // owning it hides it rather than showing it.
        if (CurrentObject != null && CurrentObject !=secondSection.model)
        {
            CurrentObject.SetActive(true);
        }
        CanvasController.Instance.SetInfoWindow(false);
    }
    /// <summary>
    /// Mirrors PreviewCurrentObject: it turns off the same camera, hides the model again unless it
    /// is secondSection, and reopens the info window so the player is back on the buy screen.
    /// </summary>
    public void ClosePreview()
    {
        _currentPreviewCamera.SetActive(false);
        if (CurrentObject != null && CurrentObject != secondSection.model)
        {
            CurrentObject.SetActive(false);
        }
        CanvasController.Instance.SetInfoWindow(true);
    }
    /// <summary>
    /// Tests CurrentObject against every item in turn instead of stopping at the first match; with
    /// distinct models, at most one branch runs.
    /// </summary>
    public void BuyCurrentObject()
    {
        // If the coins suffice, each branch sets the saved flag, shows the item, deducts the
        // price, hides the info button and window, and sends that item's analytics event. If they
        // don't, EnoughMoneyAndShowInfo has already shown the notice and nothing else changes.
        if (CurrentObject == skeleton.model)
        {

            if (EnoughMoneyAndShowInfo(skeleton.price))
            {
                RpgData.Skeleton = true;
                Activate(skeleton);
                RpgData.ReduceCoins(skeleton.price);
                CanvasController.Instance.SetInfoButton(false);
                CanvasController.Instance.SetInfoWindow(false);
                AnalyticsController.Instance.SkeletonOpen();
            }

        }
        if (CurrentObject == laguna.model)
        {

            if (EnoughMoneyAndShowInfo(laguna.price))
            {
                RpgData.Laguna = true;
                Activate(laguna);
                CanvasController.Instance.SetInfoButton(false);
                CanvasController.Instance.SetInfoWindow(false);
                RpgData.ReduceCoins(laguna.price);
                AnalyticsController.Instance.LagunaOpen();
            }
        }
        if (CurrentObject == rock.model)
        {

            if (EnoughMoneyAndShowInfo(rock.price))
            {
                RpgData.Rock = true;
                Activate(rock);
                CanvasController.Instance.SetInfoButton(false);
                CanvasController.Instance.SetInfoWindow(false);
                RpgData.ReduceCoins(rock.price);
                AnalyticsController.Instance.RocknOpen();
            }
        }
        if (CurrentObject == shelter.model)
        {
            if (EnoughMoneyAndShowInfo(shelter.price))
            {
                RpgData.Shelter = true;
                Activate(shelter);
                CanvasController.Instance.SetInfoButton(false);
                CanvasController.Instance.SetInfoWindow(false);
                RpgData.ReduceCoins(shelter.price);
                AnalyticsController.Instance.ShelterOpen();
            }
        }
        if (CurrentObject == chickens.model)
        {

            if (EnoughMoneyAndShowInfo(chickens.price))
            {
                RpgData.Chickens = true;
                Activate(chickens);
                RpgData.ReduceCoins(chickens.price);
                CanvasController.Instance.SetInfoButton(false);
                CanvasController.Instance.SetInfoWindow(false);
                AnalyticsController.Instance.ChickensOpen();
            }
        }
        if (CurrentObject == secondFloor.model)
        {

            if (EnoughMoneyAndShowInfo(secondFloor.price))
            {
                RpgData.SecondFloor = true;
                Activate(secondFloor);
                RpgData.ReduceCoins(secondFloor.price);
                CanvasController.Instance.SetInfoButton(false);
                CanvasController.Instance.SetInfoWindow(false);
                AnalyticsController.Instance.SecondFloorOpen();
            }
        }
        if (CurrentObject == middleTree.model)
        {

            if (EnoughMoneyAndShowInfo(middleTree.price))
            {
                RpgData.MiddleTrees = true;
                Activate(middleTree);
                RpgData.ReduceCoins(middleTree.price);
                CanvasController.Instance.SetInfoButton(false);
                CanvasController.Instance.SetInfoWindow(false);
                AnalyticsController.Instance.MiddleTreeOpen();
            }
        }
        if (CurrentObject == statueOfMasterChee.model)
        {

            if (EnoughMoneyAndShowInfo(statueOfMasterChee.price))
            {
                RpgData.StatueOfMasterChee = true;
                Activate(statueOfMasterChee);
                RpgData.ReduceCoins(statueOfMasterChee.price);
                CanvasController.Instance.SetInfoButton(false);
                CanvasController.Instance.SetInfoWindow(false);
                AnalyticsController.Instance.StatueOfMasterCheeOpen();
            }
        }
        if (CurrentObject == trailer.model)
        {

            if (EnoughMoneyAndShowInfo(trailer.price))
            {
                RpgData.Trailer = true;
                Activate(trailer);
                RpgData.ReduceCoins(trailer.price);
                CanvasController.Instance.SetInfoButton(false);
                CanvasController.Instance.SetInfoWindow(false);
                AnalyticsController.Instance.TrailerOpen();
            }
        }

        if (CurrentObject == decoration1.model)
        {

            if (EnoughMoneyAndShowInfo(decoration1.price))
            {
                RpgData.DecorationOne = true;
                Activate(decoration1);
                RpgData.ReduceCoins(decoration1.price);
                CanvasController.Instance.SetInfoButton(false);
                CanvasController.Instance.SetInfoWindow(false);
                AnalyticsController.Instance.DecorationOneOpen();
            }
        }

        if (CurrentObject == decoration2.model)
        {

            if (EnoughMoneyAndShowInfo(decoration2.price))
            {
                RpgData.DecorationTwo = true;
                Activate(decoration2);
                RpgData.ReduceCoins(decoration2.price);
                CanvasController.Instance.SetInfoButton(false);
                CanvasController.Instance.SetInfoWindow(false);
                AnalyticsController.Instance.DecorationTwoOpen();
            }
        }

        // Does not call Activate: owning the second section means hiding its model and trigger,
        // the same as Start does for a saved purchase.
        if (CurrentObject == secondSection.model)
        {

            if (EnoughMoneyAndShowInfo(secondSection.price))
            {
                RpgData.SecondSection = true;
                secondSection.model.SetActive(false);
                secondSection.trigger.SetActive(false);
                RpgData.ReduceCoins(secondSection.price);
                CanvasController.Instance.SetInfoButton(false);
                CanvasController.Instance.SetInfoWindow(false);
                AnalyticsController.Instance.SecondSectionOpen();
            }
        }
    }

    /// <summary>
    /// Combines the coin check with the shortfall notice. The comparison is inclusive, so 100 coins
    /// against a price of 100 passes, while 80 coins fails and starts the 1.5 second notice. The
    /// caller deducts the coins itself.
    /// </summary>
    private bool EnoughMoneyAndShowInfo(int price)
    {
        bool result = RpgData.CoinsAmount >= price;
        if (!result)
        {
            StartCoroutine(NotificatorShow());
        }
        return result;
    }

    /// <summary>
    /// Shows the notificator for 1.5 seconds of scaled game time, so a timeScale of 0 would keep it
    /// on screen.
    /// </summary>
    private IEnumerator NotificatorShow()
    {
        notificator.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        notificator.SetActive(false);
    }
    /// <summary>
    /// Makes an owned item appear and switches off its trigger zone, so the player can no longer
    /// start buying it.
    /// </summary>
    void Activate(ElementToBuy elem)
    {
        elem.model.SetActive(true);
        elem.trigger.SetActive(false);
    }
}
