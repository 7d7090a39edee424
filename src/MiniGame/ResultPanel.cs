using UnityEngine;
using UnityEngine.UI;
using game;

namespace MiniGame
{
	/// <summary>
	/// Mini-game result panel: the star result 0..2 is kept as the level medal 1..3 (the best one stays).
	/// </summary>
	public class ResultPanel : MonoBehaviour
	{
		public void show()
		{
			int medal = FindObjectOfType<StarScore>().getCurentResult() + 1;
			// saveResults compares with the old medal, so it runs before the new one is written.
			CInGameAwards.Instance.saveResults();
			string key = "level" + GameController.Current_level_number + "_medal";
			if (CProfileManager.getProperty(key) < medal)
				CProfileManager.setProperty(key, medal);
			CProfileManager.saveProfile();

			GetComponentInChildren<Text>(true).text = "Медаль: " + medal;
			gameObject.SetActive(true);
		}
	}
}
