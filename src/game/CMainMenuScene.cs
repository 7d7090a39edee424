/*
 * Main menu behaviour: greets the current profile by name, closes the open panel on Escape, and
 * starts play by setting GameController.Current_level_number and loading MapScene. The collection
 * mode (level 1001) stays locked until the profile's level48_medal is positive, unless cheats are
 * on. The first press ever recorded in the common properties is intercepted by isMapPresetGood,
 * which saves that flag and shows the game mode panel instead of the map.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace game
{
	public class CMainMenuScene: MonoBehaviour
	{
		public Text playerName;

		void Start()
		{
			reloadPlayerName();
		}

		void reloadPlayerName()
		{
			string name = CProfileManager.getCurrentProfileName();
			playerName.text = TextReplaceController.getTextWithParameter("MainMenu_WelcomeTxt", name);
		}

		// Update is called once per frame
		void Update () 
		{
			// Close Current Panel.
			if(Input.GetKeyDown(KeyCode.Escape))
				Panel.CloseCurentPanel();
		}


		/// <summary>
		/// Quits the application.
		/// </summary>
		public void quitGame()
		{
			Application.Quit();
		}
		/// <summary>
		/// Переходим в новую игру.
		/// </summary>
		///
		bool first_play_press = false;
		[SerializeField] private Panel collection_close_panel;
		[SerializeField] private Panel game_mode_panel;
		public void moveToMapSceneCollection()
		{
			int medal = CProfileManager.getProperty("level48_medal");

            if (medal <= 0 && !GameController.isGamePlayCheats)
            {
                collection_close_panel.Open();
                return;
            }

			GameController.Current_level_number = 1001;
			moveToMapScene();
		}
		public void moveToMapSceneStandart()
		{
			GameController.Current_level_number = 1;
			moveToMapScene();
		}
		public void moveToMapScene()
		{
			if(!isMapPresetGood())
				return;
			CSceneManager.Instance.moveToScene("MapScene");
		}

		private bool isMapPresetGood()
		{
			// Уже нажимали. Они все равно последнюю игру запустили.
			if(CProfileManager.getCommonProperty("first_play_press") != 0)
				return true;
			// Первый вход.
			first_play_press = true;
			CProfileManager.setCommonProperty("first_play_press",1);
			CProfileManager.saveProfile();

			// Every button under the panel has its interactable state flipped, and then all
			// buttons under its Buttons child are disabled.
			foreach(Button btn in game_mode_panel.GetComponentsInChildren<Button>())
				btn.interactable = !btn.interactable;
			game_mode_panel.Open();
			foreach(Button btn in game_mode_panel.transform.Find("Buttons").GetComponentsInChildren<Button>())
				btn.interactable = false;

			// Closing the panel calls moveToMapScene again; the saved flag now makes
			// isMapPresetGood return true, so the map loads.
			game_mode_panel.transform.Find("Close_button").GetComponent<Button>().onClick.AddListener(moveToMapScene);
			return false;
		}

		public void moveToAllCartoonScene()
		{
			CSceneManager.Instance.moveToScene("AllCartoon");
		}
	}
}
