/*
 * Spawns clickable targets at fixed positions in timed waves, scores clicks, and ends the round
 * when a countdown expires. Every PatternTime seconds the controller reads the next Pattern entry,
 * whose decimal digits choose target prefabs, and places each on a random free position. A Target
 * rises by Delta, waits, sinks back and calls FreePlace, or calls it at once when clicked. The
 * isFreePosition flags are the state they share, so two live targets never stand on one position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using game;
using MiniGame;
using CommonIncludes_decorator;

namespace BangGame
{
    public class BangGameController : MonoBehaviour
    {
        /// <summary>
        /// One flag per entry of Positions, true while no live target stands there; it is sized in
        /// Start, so Positions must be filled before then.
        /// </summary>
        bool[] isFreePosition;
		public float PatternTime = 2;
		public float PatternTimeLeft { get; private set;}
		public List<int> Pattern;
		public List<Transform> Positions = new List<Transform>();
		public List<Target> TargetPrefab;
		StarScore score;
		Text scoreText;
		int patternIndex;
		Transform TargetsConteiner;

		void Start ()
		{
			TargetsConteiner = transform.Find("Targets");
			scoreText = GetComponentInChildren<Text>();
            isFreePosition = new bool[Positions.Count];
            for (int i = 0; i < isFreePosition.Length; i++)
            {
                isFreePosition[i] = true;
            }
			score = gameObject.GetComponentInChildren<StarScore>(); 
            // Round length in seconds: 80 for HARD or any unlisted value, 100 for EASY and NORMAL.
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
			// PatternTimeLeft starts at zero, so the first wave spawns on the first frame.
			PatternTimeLeft -= Time.deltaTime;
			if(PatternTimeLeft>0)
				return;

			PatternTimeLeft = PatternTime;

			// Each placed target removes its index from this list, so one wave never reuses a
			// position.
			List<int> freeIndexes = new List<int> ();
			for (int i = 0; i < Positions.Count; i++)
			{
				if(isFreePosition[i] == false)
					continue;
				freeIndexes.Add(i);
			}

			// Digits are read from the lowest: 231 spawns prefabs 0, 2 and 1 (digit minus one), so
			// entries must use digits 1 to 9. The wave stops early when free positions run out.
			int Sequense = Pattern [patternIndex];
			patternIndex++;
			if(patternIndex>=Pattern.Count)
				patternIndex = 0;

			// Each later target in a wave starts 0.1 to 0.2 s after the previous one.
			float pause = 0;
			while (Sequense > 0 && freeIndexes.Count > 0)
			{
				Target newTarget = Instantiate (TargetPrefab[Sequense%10-1]);
				Sequense /= 10;

				int PlaceIndex = getFreeIndex (freeIndexes);

				newTarget.transform.position = Positions [PlaceIndex].position;
				isFreePosition [PlaceIndex] = false;
				newTarget.ControllerStart (this, PlaceIndex, pause);

				newTarget.transform.SetParent (TargetsConteiner);
				newTarget.gameObject.SetActive (true);
				pause += Random.Range (0.1f, 0.2f);
			}	
		}

		public void ChangeScore(int delta)
		{
			score.ChangeScore (delta);
		}

		internal void FreePlace(int placeIndex)
		{
			isFreePosition [placeIndex] = true;
		}

		/// <summary>
		/// Removing the picked index makes repeated calls return distinct positions; an empty list
		/// gives -1.
		/// </summary>
		int getFreeIndex (List<int> indexes)
		{
			if(indexes.Count<=0)
				return -1;

			int index = Random.Range (0, indexes.Count);
			int answer = indexes [index];
			indexes.RemoveAt (index);
			return answer;
		}


		public void FinishGame()
		{
            // A huge remaining time stops further waves; live targets still finish their cycle.
            PatternTimeLeft = 100000;
            Transform panel = this.transform.Find("Minigame_Interface").Find("level_result_panel");
            panel.GetComponent<ResultPanel>().show();

		}
	}


    public class FishTarget : Target
    {

        /// <summary>
        /// Plays the animator state "onLand" only if a child has an Animator.
        /// </summary>
        void Start()
        {
            Animator animator=GetComponentInChildren<Animator>();
            if (animator)
            {
                animator.Play("onLand");
            }

        }
        /// <summary>
        /// Ignores the speed argument: the move takes distance / 4 seconds, so 2 units take 0.5 s.
        /// Vertical has length 1 and is scaled by the distance, and y = 0.25 - (t - 0.5)^2 is 0 at
        /// both ends, so the arc bulges by a quarter of the distance at its middle.
        /// </summary>
        protected override IEnumerator Move(Vector3 to, float speed)
        {
            transform.GetChild(0).gameObject.SetActive(true);
			Transform curentTransform=transform;
			curentTransform.localScale=new Vector3(-curentTransform.localScale.x,1,1);
			Vector3 Horizontal=to-curentTransform.position;
			float fullTime = Horizontal.magnitude / 4;
			Vector3 Vertical=new Vector3(0f,0.8120834f,-0.5835414f);
			Vertical*=Horizontal.magnitude;

			Vector3 startPosition = curentTransform.position;
			float t = 0;
			while (t<1)
			{
				t += Time.deltaTime / fullTime;
				float y = -(t - 0.5f) * (t - 0.5f) + 0.25f;
				curentTransform.position = startPosition + Horizontal * t+Vertical*y;

				yield return null;
			}
			curentTransform.position = startPosition + Horizontal;

        }
    }
    public class Target : MonoBehaviour
    {
		BangGameController controller;
		int PlaceIndex;
		protected Vector3 startPosition;

		public Vector3 Delta = new Vector3 (0f, 1f);
		public float Speed = 1;
		public UnityEvent Effect;

		public void ControllerStart (BangGameController _controller, int _placeIndex, float startPause = 0)
		{
			startPosition = transform.position;
			controller = _controller;
			PlaceIndex = _placeIndex;
            StartCoroutine(Life(startPause));
        }

        IEnumerator Life (float startPause)
		{
			{
				// The collider stays off during the start pause, so a target cannot be clicked
				// before its turn to appear.
				Collider2D collider = GetComponent<Collider2D> ();
				collider.enabled = false;
				yield return new WaitForSeconds (startPause);
				collider.enabled = true;
			}
			yield return Move (startPosition + Delta, Speed);
			transform.position = startPosition + Delta;
			// The wait time shrinks as Speed grows, for example Speed 2 gives 1 second.
			yield return new WaitForSeconds (2 / Speed);
			yield return Move (startPosition, Speed);
            controller.FreePlace (PlaceIndex);
			Destroy (gameObject);
		}
		void OnMouseUp ()
		{
			Effect.Invoke ();
			// Frees the position at once and stops the Life coroutine, so it frees it only once.
			StopAllCoroutines ();
			controller.FreePlace (PlaceIndex);
			GetComponent<Collider2D> ().enabled = false;
			Destroy (gameObject, 2f);
		}
        public void AddScore()
        {
            Debug.Log("AddScore");
			controller.ChangeScore (1);
        }
        public void SubScore()
        {
            Debug.Log("SubScore");
			controller.ChangeScore (-1);
        }

		/// <summary>
		/// For a distance of 2 and speed 1, t grows by 0.5 per second, so the move takes 2 s; the
		/// last step may stop short of the target, which is why Life snaps the position afterwards.
		/// </summary>
		protected virtual IEnumerator Move (Vector3 to, float speed)
		{
			Vector3 start = transform.position;
			// Divides the given speed, not the Speed field, by the distance. A zero distance
			// gives infinity or NaN.
			speed /= (start - to).magnitude;
			float t = 0;
			while (t < 1)
			{
				transform.position = Vector3.Lerp (start, to, t);
				yield return null;
				t += Time.deltaTime * speed;
			}
		}
    }
}
