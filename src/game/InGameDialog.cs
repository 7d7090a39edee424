using UnityEngine;

namespace game
{
	/// <summary>
	/// Starts the level's dialogue with the portraits, pictures and line key of its CLevelConfig.
	/// </summary>
	public class InGameDialog : MonoBehaviour
	{
		public void StartInGameDialog(CDialog dialog)
		{
			CLevelConfig config = CLevelConfig.Instance;
			dialog.MainStart(config.DialogSprites, config.DialogImage, config.dialog_key, config.dialog_left_first);
		}
	}
}
