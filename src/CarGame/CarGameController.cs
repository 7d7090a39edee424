/*
 * Runs a driving minigame: obstacles spawn in timed waves, move each frame, and score through
 * their Effect when they first touch the car. Every PatternRoadLength seconds the next Pattern
 * entry is read digit by digit from the lowest, each digit choosing a prefab (digit minus one) and
 * a distinct random start position. A countdown chosen by difficulty ends the round.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using game;
using MiniGame;
using CommonIncludes_decorator;

namespace CarGame
{
    public class CarGameController : MonoBehaviour
    {
		public int GoldStarCount;
		public List<int> Pattern;

		public float PatternRoadLength;
		public List<Transform> StartBordersPositions;

        public List<Border> BordersPrefab;

		float ToNextPatternLeft;
		int patternIndex;
		List<Border> activBorders = new List<Border>();
		Text scoreText;
		public Collider2D carCollider;

        Transform BordersConteiner;
		StarScore score; 
        
		void Start ()
		{
			ToNextPatternLeft = PatternRoadLength;
			BordersConteiner = transform.Find("Borders");
			scoreText = GetComponentInChildren<Text>();
			score = gameObject.GetComponentInChildren<StarScore>(); 
            // 80 s on HARD or an unlisted difficulty, 100 s on EASY and NORMAL.
            float time = 80;
            //Determine game difficulty
            switch (CProfileManager.CurrentProfileDifficulty)
            {
                case DIFFICULTY_NAMES.HARD: { time = 80; break; }
                case DIFFICULTY_NAMES.EASY: { time = 100; break; }
                case DIFFICULTY_NAMES.NORMAL: { time = 100; break; }
            }
            this.GetComponentInChildren<CountDownTimer>().StartTimer(time, delegate { FinishGame(); });
        }

		void Update ()
		{
			foreach(Border border in activBorders)
			{
				border.ControllerUpdate (Time.deltaTime);
				if(border.isHit)
					continue;
				// Only the border's pivot point is tested, and isHit lets each border fire its
				// Effect at most once.
				if(carCollider.OverlapPoint(border.transform.position))
				{
					border.Effect.Invoke();
					border.isHit=true;
				}
			}

			ToNextPatternLeft -= Time.deltaTime;
			if(ToNextPatternLeft>0)
				return;

			ToNextPatternLeft = PatternRoadLength;

			List<int> freeIndexes = new List<int> ();
			for (int i = 0; i < StartBordersPositions.Count; i++)
			{
				freeIndexes.Add(i);
			}

			int Sequense = Pattern [patternIndex];
			patternIndex++;
			if(patternIndex>=Pattern.Count)
				patternIndex = 0;

			while (Sequense > 0)
			{
				Border newBorder = Instantiate (BordersPrefab[Sequense%10-1]);
				Sequense /= 10;
				newBorder.transform.position=StartBordersPositions[getFreeIndex (freeIndexes)].position;
				newBorder.setActiv(1,true);
				// A negative time step of up to 2 s moves the new border back along its path, so
				// borders of one wave do not line up.
				newBorder.ControllerUpdate (Random.Range (-2f, 0));
				newBorder.transform.SetParent (BordersConteiner);
				newBorder.gameObject.SetActive (true);
				activBorders.Add(newBorder);
			}

		}

		int getFreeIndex (List<int> indexes)
		{
			if (indexes.Count <= 0)
				return -1;
			int index = Random.Range (0, indexes.Count);
			int answer = indexes [index];
			indexes.RemoveAt (index);
			return answer;
		}
		public void ChangeScore(int delta)
		{
			score.ChangeScore (delta);
		}

		public void FinishGame()
		{
            // Pushes the next wave far past the round's end; placed borders keep moving.
            ToNextPatternLeft = 100000;
            Transform panel = this.transform.Find("Minigame_Interface").Find("level_result_panel");
            panel.GetComponent<ResultPanel>().show();
		}
    }
}
