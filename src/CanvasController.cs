/*
 * Holds the scene's HUD references and exposes one-line setters that gameplay code reaches through
 * the static Instance. Fraction setters pass a 0..1 value to a ProgressBarGradient, and toggles
 * call SetActive on one object. Text from keys goes through ScriptLocalization.Get, while numbers
 * are written with ToString. Each setter assumes its field was assigned in the scene and that
 * Awake has run.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD: each member shows, hides or fills one element that the scene sets in the fields below.
/// Texts named by a key are localized.
/// </summary>
public class CanvasController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if several canvases wake, the last one wins.
    /// </summary>
    public static CanvasController Instance;

    [Header("Player and enemy")]
    public ProgressBarGradient playerHealthBar;
    public ProgressBarGradient playerManaBar;
    public ProgressBarGradient playerXpBar;
    public Text playerLevelLabel;
    public GameObject levelUpHighlight;
    public Image bloodHud;
    public GameObject enemyBar;
    public ProgressBarGradient enemyHealthBar;
    public Image enemyIcon;

    [Header("Stats")]
    public Text freePtsLabel;
    public Text vitalityLabel;
    public Text intelligenceLabel;
    public Text strengthLabel;
    public Text meatCounterLabel;

    [Header("Buttons")]
    public List<ButtonViewChanger> buttonViews = new List<ButtonViewChanger>();
    public GameObject grabButton;
    public GameObject drinkWaterButton;
    public GameObject eatButton;
    public GameObject infoButton;
    public GameObject takeToDesertButton;
    public GameObject takeToWinterButton;
    public GameObject layDownButtonGroup;
    public GameObject desertUI;
    public GameObject questBtnPulse;
    public GameObject familyBtnPulse;

    [Header("Windows")]
    public GameObject fadeInOut;
    public GameObject shopWindow;
    public GameObject levelRequiredWindow;
    public GameObject cubStatsWindow;
    public GameObject cubSkinChangerView;
    public GameObject skinPrice;
    public GameObject previewMode;
    public GameObject previewFeedMode;
    public GameObject previewInteractionMode;
    public GameObject previewTreatmentMode;
    public ProgressBarGradient happinessBar;
    public Text actionHintLabel;
    public GameObject earnedMoneyWindow;
    public Text earnedMoneyLabel;
    /// <summary>
    /// Copied once per SpawnInfoLabel call, and the copies are never removed here.
    /// </summary>
    public GameObject infoLabelPrefab;

    [Header("Shop info window")]
    public GameObject infoWindow;
    public Text infoNameLabel;
    public Text infoDescriptionLabel;
    public Text infoPriceLabel;
    public Image infoPhoto;

    [Header("Badge window")]
    public GameObject badgeWindow;
    public Text badgeTitleLabel;
    public Text badgeDescriptionLabel;
    public Text badgeXpLabel;
    public Text badgeCoinsLabel;
    public Image badgeImage;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The fill is current divided by max, so 30 of 120 gives 0.25. Max must not be zero, because
    /// float division then yields infinity or NaN.
    /// </summary>
    public void SetPlayerHealth(float current, float max) { playerHealthBar.SetProgress(current / max); }
    public void SetPlayerMana(float current, float max) { playerManaBar.SetProgress(current / max); }
    public void SetPlayerXp(float current, float max) { playerXpBar.SetProgress(current / max); }
    public void SetPlayerLevel(int level) { playerLevelLabel.text = level.ToString(); }
    public void TurnLevelUpHighlight(bool state) { levelUpHighlight.SetActive(state); }
    public void SetBloodHudState(bool state) { bloodHud.gameObject.SetActive(state); }
    public void ShowEnemyBar(bool state) { enemyBar.SetActive(state); }
    /// <summary>
    /// Unlike the player setters, this takes a fraction that has already been computed.
    /// </summary>
    public void SetEnemyHealth(float level) { enemyHealthBar.SetProgress(level); }
    public void SetEnemyIcon(Sprite sprite) { enemyIcon.sprite = sprite; }

    public void SetBloodMaxAlpha(float alpha)
    {
        // Color is a struct, so it is copied, its alpha changed, and the copy assigned back.
        // Setting bloodHud.color.a directly would not compile.
        var c = bloodHud.color;
        c.a = alpha;
        bloodHud.color = c;
    }

    /// <summary>
    /// Shows the player's free, vitality, intelligence and strength points.
    /// </summary>
    public void UpdateStats()
    {
        // HealthPts is shown as vitality, ManaPts as intelligence, and AttackPts as strength.
        var rpg = RpgPlayerController.Instance.RPGSYS;
        freePtsLabel.text = rpg.FreePts.ToString();
        vitalityLabel.text = rpg.HealthPts.ToString();
        intelligenceLabel.text = rpg.ManaPts.ToString();
        strengthLabel.text = rpg.AttackPts.ToString();
    }

    public void UpdateMeatCounter() { meatCounterLabel.text = RpgData.MeatCount.ToString(); }

    public void SetButtonViews(bool state)
    {
        // Every view gets the same state, and an empty list leaves everything unchanged.
        foreach (var view in buttonViews)
        {
            view.SetButtonState(state);
        }
    }

    public void SetGrabButton(bool state) { grabButton.SetActive(state); }
    public void SetDrinkWaterButton(bool state) { drinkWaterButton.SetActive(state); }
    public void SetEatButton(bool state) { eatButton.SetActive(state); }
    public void SetInfoButton(bool state) { infoButton.SetActive(state); }
    public void SetTakeTodesertButton(bool state) { takeToDesertButton.SetActive(state); }
    public void SetTakeToWinter(bool state) { takeToWinterButton.SetActive(state); }
    public void SetLayDownButtonGroup(bool state) { layDownButtonGroup.SetActive(state); }
    public void TakeDoDesertUI(bool state) { desertUI.SetActive(state); }
    public void PulseQuestBtn(bool state) { questBtnPulse.SetActive(state); }
    public void PulseFamilyBtn(bool state) { familyBtnPulse.SetActive(state); }

    public void SetFadeInOut(bool state) { fadeInOut.SetActive(state); }
    public void OpenShop() { shopWindow.SetActive(true); }
    public void CloseShop() { shopWindow.SetActive(false); }
    public void SetTakeToLevelRequired(bool state) { levelRequiredWindow.SetActive(state); }
    public void ShowCubStatsWindow() { cubStatsWindow.SetActive(true); }
    public void SetCubSkinChangerView(bool state) { cubSkinChangerView.SetActive(state); }
    public void SetStateSkinPrice(bool state) { skinPrice.SetActive(state); }
    public void SetPreviewMode(bool state) { previewMode.SetActive(state); }
    public void SetPreviewFeedMode(bool state) { previewFeedMode.SetActive(state); }
    public void SetPreviewInteractionMode(bool state) { previewInteractionMode.SetActive(state); }
    public void SetPreviewTreatmentMode(bool state) { previewTreatmentMode.SetActive(state); }
    public void SetProgressBarHappiness(float progress) { happinessBar.SetProgress(progress); }
    public void SetInfoWindow(bool state) { infoWindow.SetActive(state); }

    public void ShowActionButtonActionHint(string key)
    {
        // Nothing in this class hides the hint again once it is shown.
        actionHintLabel.text = ScriptLocalization.Get(key);
        actionHintLabel.gameObject.SetActive(true);
    }

    public void ShowInfoAboutEarnedMoney(bool state, string key)
    {
        // The label is localized even when state is false and the window is being hidden.
        earnedMoneyLabel.text = ScriptLocalization.Get(key);
        earnedMoneyWindow.SetActive(state);
    }

    /// <summary>
    /// The label is a copy of the prefab under this canvas; the text is shown as given.
    /// </summary>
    public void SpawnInfoLabel(string text)
    {
        // Passing false keeps the prefab's local position and scale under the canvas instead of
        // its world placement.
        var label = Instantiate(infoLabelPrefab, transform, false) as GameObject;
        // Fills the first Text found on the copy or its children; the given text is not localized.
        label.GetComponentInChildren<Text>().text = text;
    }

    public void SetBuyableObjectDescription(BuyableObjectsController.ElementToBuy elem)
    {
        // The name and description are localized keys, while the price is written as a plain
        // number.
        infoNameLabel.text = ScriptLocalization.Get(elem.nameKey);
        infoDescriptionLabel.text = ScriptLocalization.Get(elem.descriptionKey);
        infoPriceLabel.text = elem.price.ToString();
        infoPhoto.sprite = elem.photo;
    }

    public void ShowBadgeNotification(BadgesController.BadgeData data)
    {
        // The window is activated only after every field has been filled.
        badgeTitleLabel.text = ScriptLocalization.Get(data.titleKey);
        badgeDescriptionLabel.text = ScriptLocalization.Get(data.descriptionKey);
        badgeXpLabel.text = data.experiance.ToString();
        badgeCoinsLabel.text = data.coins.ToString();
        badgeImage.sprite = data.image;
        badgeWindow.SetActive(true);
    }
}
