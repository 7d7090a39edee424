/*
 * Applies the player's skill levels once per level start. After a short delay it reads profile
 * properties "skill1_percent" to "skill9_percent". For skills 1, 4, 5 and 7 it stores the
 * percentage in a public property for other code to read. Skill 2 speeds up units, and skills 3,
 * 6, 8 and 9 raise the bonus income of base resources 0 to 3.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace game
{
	public class CInGameHeroSkills : MonoBehaviour {

		public static CInGameHeroSkills Instance {
			get;
			private set;
		}

		private const float allPercent = 100.0f;
		public int rain_shtorm_timer_percent	{ get; private set; }
		public int sun_rainbow_timer_percent	{ get; private set; }
		public int wind_moon_timer_percent		{ get; private set; }
		public int skill_bonus_time_percent		{ get; private set; }

		private void Awake() {
			Instance = this; 
		}
		
		void Start(){
			StartCoroutine (enableSkills());
		}

		private IEnumerator 
		enableSkills() {
			// Waits 0.1 s of game time before reading the profile and calling the unit and level
			// controllers.
			yield return new WaitForSeconds (0.1f);
			for (int i = 1; i <= 9; i++) {
				// Without a profile every skill reads as 0, so none is applied.
				int skill_percent = CProfileManager.isExist() ? CProfileManager.getProperty ("skill" + i + "_percent"): 0;
				// A zero or negative percentage skips the skill and leaves its property at 0.
				if(skill_percent <= 0)
					continue;
				switch(i){
				case 1:
					rain_shtorm_timer_percent = skill_percent;
					break;
				case 2:
					workerFastSpeed (skill_percent);
					break;
				case 3:
					moreResources (skill_percent, ResourceList.BaseResources[0]);
					break;
				case 4:
					skill_bonus_time_percent = skill_percent;
					break;
				case 5:
					wind_moon_timer_percent = skill_percent;
					break;
				case 6:
					moreResources (skill_percent, ResourceList.BaseResources[1]);
					break;
				case 7:
					sun_rainbow_timer_percent = skill_percent;
					break;
				case 8:
					moreResources (skill_percent, ResourceList.BaseResources[2]);
					break;
				case 9:
					moreResources (skill_percent, ResourceList.BaseResources[3]);
					break;
				default:
					break;
				}
			}
			yield break;
		}
		
		/// <summary>
		/// Включает скилл, который ускоряет рабочих(пальчики)
		/// </summary>
		private void workerFastSpeed(int skill_percent){
			CUnitController.Instance.speedUpByPercent (skill_percent);
		}

		/// <summary>
		/// Включает скилл, который увеличивает колличество ресурса, который падает по уровню
		/// </summary>
		private void moreResources(int skill_percent, Sprite type){
			CLevelController.Instance.addBonusIncomeResourcePercent (type, skill_percent);
		}
	}
}
