using UnityEngine;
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
			CLevelResult.showMedal(this, FindObjectOfType<StarScore>().getCurentResult() + 1);
		}
	}
}
