using UnityEngine;
using UnityEngine.UI;

namespace game
{
	/// <summary>
	/// Level result panel: shows the medal CLevelTiming gives and keeps the best one in the profile.
	/// </summary>
	public class CLevelResult : MonoBehaviour
	{
		public void show()
		{
			showMedal(this, CLevelTiming.Instance.medal);
		}

		/// <summary>
		/// Shared with the mini-games' result panel.
		/// </summary>
		public static void showMedal(MonoBehaviour panel, int medal)
		{
			// saveResults compares with the old medal, so it runs before the new one is written.
			CInGameAwards.Instance.saveResults();
			string key = "level" + GameController.Current_level_number + "_medal";
			if (CProfileManager.getProperty(key) < medal)
				CProfileManager.setProperty(key, medal);
			CProfileManager.saveProfile();

			panel.GetComponentInChildren<Text>(true).text = "Медаль: " + medal;
			panel.gameObject.SetActive(true);
		}
	}
}
