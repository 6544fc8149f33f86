/*
 * Each badge button works out on enable whether its mission is done, loads its badge data and
 * sprite, and dims the sprite while the mission is open; on click it rechecks completion and hands
 * its sprite, data and result to the detail panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchivmentsButtonController : AbstractButton {

     public BadgesController.MissionType missionType;
     public int KilledEnemies = 0;
     
     private Image _img;
     private BadgesController.BadgeData _badgeData;
     
     void OnEnable () {
	       base.OnEnable ();
	       _img = GetComponent<Image> ();
	       setUpSelfView ();
     }

     public override void OnBtnClick () {
	       var completedMission = IsMissionCompleted ();
	       Debug.Log ("[AchivmentsButtonController] : " + completedMission);
	       AchivmentController.Instance.SetDescription (_img, _badgeData, completedMission);
     }

     bool IsMissionCompleted () {
	       bool completedMission;

	       // Kill missions and NONE are judged by the KilledEnemies threshold set on this button;
	       // every other type is checked by mission type.
	       if ( missionType == BadgesController.MissionType.KILLED_20 || missionType == BadgesController.MissionType.NONE) {//check param: KilledEnemies
		         completedMission = BadgesController.Instance.IsCompletedKiled (KilledEnemies);
	       } else {
		         completedMission = BadgesController.Instance.IsCompleted (missionType);
	       }

	       return completedMission;
     }

     private void setUpSelfView () {
	       var completedMission = IsMissionCompleted ();

	       _badgeData = BadgesController.Instance.GetBadgetData (missionType);
	       _img.sprite = _badgeData.image;
	       // Done badges get alpha 1 and open ones 0.30; the RGB values are kept.
	       _img.color = new Color (_img.color.r, _img.color.g, _img.color.b, completedMission? 1:0.30f);
     }
}
