using UnityEngine;
using UnityEngine.UI;

namespace MiniGame
{
	/// <summary>
	/// Mini-game score shown on its Text; the star result is 1 from SilverScore and 2 from GoldScore.
	/// </summary>
	public class StarScore : MonoBehaviour
	{
		public int SilverScore = 5;
		public int GoldScore = 10;
		int score;
		Text scoreText;

		void Awake()
		{
			scoreText = GetComponentInChildren<Text>();
			scoreText.text = score.ToString();
		}

		public void ChangeScore(int delta)
		{
			score += delta;
			scoreText.text = score.ToString();
		}

		public int getCurentResult()
		{
			if (score >= GoldScore)
				return 2;
			return (score >= SilverScore) ? 1 : 0;
		}
	}
}
