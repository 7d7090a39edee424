using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MiniGame
{
	/// <summary>
	/// Counts down in game time, shows what is left on its Text as m:ss and calls back once at zero.
	/// </summary>
	public class CountDownTimer : MonoBehaviour
	{
		float timeLeft;
		bool isRunning;
		UnityAction onFinish;
		Text timerText;

		public void StartTimer(float seconds, UnityAction callback)
		{
			timerText = GetComponentInChildren<Text>();
			timeLeft = seconds;
			onFinish = callback;
			isRunning = true;
			showTime();
		}

		void Update()
		{
			if (!isRunning)
				return;
			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0)
			{
				timeLeft = 0;
				isRunning = false;
			}
			showTime();
			if (!isRunning)
				onFinish();
		}

		void showTime()
		{
			int seconds = Mathf.CeilToInt(timeLeft);
			timerText.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
		}
	}
}
