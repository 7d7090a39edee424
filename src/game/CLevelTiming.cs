using UnityEngine;
using UnityEngine.UI;

namespace game
{
	/// <summary>
	/// Counts the level's time in game time. Medal: 3 within CLevelConfig.Gold_time, 2 within 1.5 times
	/// it, 1 within twice it, else 0.
	/// </summary>
	public class CLevelTiming : MonoBehaviour
	{
		public static CLevelTiming Instance { get; private set; }
		float curentTime;
		bool isStopped;
		Text timeText;

		public int medal
		{
			get
			{
				float gold = CLevelConfig.Gold_time;
				if (curentTime <= gold)
					return 3;
				if (curentTime <= gold * 1.5f)
					return 2;
				return (curentTime <= gold * 2) ? 1 : 0;
			}
		}

		void Awake()
		{
			Instance = this;
			timeText = GetComponentInChildren<Text>();
		}

		void Update()
		{
			if (isStopped)
				return;
			curentTime += Time.deltaTime;
			showTime();
		}

		public void StopTimer()
		{
			isStopped = true;
		}

		/// <summary>
		/// Shifts the counted time; the freeze skill takes 5 seconds off.
		/// </summary>
		public void ChangeCurentTimer(float delta)
		{
			curentTime += delta;
			showTime();
		}

		void showTime()
		{
			if (!timeText)
				return;
			int seconds = (int)curentTime;
			timeText.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
		}
	}
}
