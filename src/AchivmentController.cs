/*
 * Shows one badge in a detail panel: localized title and description, an unlocked label only when
 * the badge is completed, the XP and coin rewards, and the badge sprite, all passed in by a badge
 * button through the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchivmentController : MonoBehaviour {

	public Text Title;
	public Text Description;
	public Text RewardXp;
	public Text RewardCoins;
	public Text DoneOrNot;

	public GameObject DoneOrNotRoot;

	public Image Image;

	public static AchivmentController Instance;

	void Awake(){
		Instance = this;
	}

	public void SetDescription(Image img, BadgesController.BadgeData data , bool isOpened){
		
		Title.GetComponent<I2.Loc.Localize>().SetTerm(data.titleKey);
		Description.GetComponent<I2.Loc.Localize>().SetTerm(data.descriptionKey);

		if(isOpened){
			DoneOrNotRoot.SetActive(true);
			DoneOrNot.GetComponent<I2.Loc.Localize>().SetTerm("UnlockedKey");
		}else{
			DoneOrNotRoot.SetActive(false);
		}


		RewardXp.text = data.experiance + "";
		RewardCoins.text = data.coins + "";

		Image.sprite = img.sprite;
		// Forced opaque, since the clicked button may be showing the badge dimmed.
		var c = Image.color; 
		c.a = 1f;
		Image.color = c;
	}
}
