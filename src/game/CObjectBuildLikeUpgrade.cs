/*
 * Adds an upgrade button to a building's CUniversalObject, with the number of allowed upgrades
 * taken from CLevelConfig for upgradeType. Each frame the button is made interactable only when
 * the current stage's needed resources are affordable. reSetButton shows it only while upgrades
 * remain and the stage needs no workers. Uprgade pays the current stage's cost, grants its income
 * and finishes the object's work; on the last allowed upgrade it sets NextStage to -1.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
	public class CObjectBuildLikeUpgrade: MonoBehaviour
	{
		public	Button 		UpgradeButton;
		public 	E_UPGRADE_TYPE 	upgradeType;
		
		private CUniversalObject 	self;

		private int 		curentUpgrade;

		private int 		maxUpgradeLevel;

		private AudioClip 	upgrade;

		void Start()
		{
			self = gameObject.GetComponent<CUniversalObject>();
			maxUpgradeLevel = CLevelConfig.Instance.GetUprgadeCountByType(upgradeType);
			
			reSetButton();

			upgrade = Resources.Load<AudioClip>("Restore_building");
		}
		
		void Update()
		{
			if(UpgradeButton != null && UpgradeButton.gameObject.activeSelf)
			{
				ResourceList resForUpgrade = self.config.getCurrentStage().Need.Resources;

				bool enoughResources =  CLevelController.Instance.EnoughResources(resForUpgrade);
				
				UpgradeButton.interactable= enoughResources;
			}

			reSetButton();
		}
		
		public void Uprgade()
		{
			// Example with a limit of 2: the first upgrade leaves curentUpgrade at 1 and the
			// button visible; the second reaches 2, hides the button and sets NextStage to -1.
			if(curentUpgrade >= maxUpgradeLevel)
				return;
			
			ResourceList resForUpgrade = self.config.getCurrentStage().Need.Resources;

			bool enoughResources =  CLevelController.Instance.EnoughAndConsiderPrice(resForUpgrade);
			
			if(!enoughResources)
			{
				return;
			}
			
			self.StartSound(upgrade);

			curentUpgrade++;

			reSetButton();
			if(curentUpgrade >= maxUpgradeLevel)
			{
				self.NextStage= -1;
			}
			
			ResourceList new_res = CLevelController.Instance.UseAllIncomeResourcesBonus(self.config.getCurrentStage().Incom.Resources);
			CLevelController.Instance.AddResource(new_res);
			
			self.finishWorking(null);
			mouseExitButton();
		}
		
		private void reSetButton()
		{
			// At stage 0 or below, the button is left as it is.
			if(self.config.current_stage <= 0 )
				return;
			
			if(self.config.getCurrentStage().Workers.Length == 0)
				UpgradeButton.gameObject.SetActive(curentUpgrade < maxUpgradeLevel);
			else UpgradeButton.gameObject.SetActive(false);
		}


		public void mouseEnterUpgradeButton()
		{
			Vector3 pos = CommonIncludes.getChildGameObject(gameObject,"Canvas").transform.position;
			// The bubble sits just above and to the right of the Canvas child and shows the
			// stage's cost and income.
			pos+= new Vector3(0.05f,0.2f);
			Stage stage = self.config.getCurrentStage();
			
			CLevelController.Instance.Bubble.ShowBubble(new BubbleInfo( "Upgrade_building",pos,stage.Need.Resources,stage.Incom.Resources,E_PEOPLE_TYPE.E_TIME));
		}

		public void mouseExitButton()
		{
			CLevelController.Instance.gameObject.GetComponent<CBubble>().hideBubble();
		}
	}

}
