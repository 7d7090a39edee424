/*
 * An enemy unit that walks a waypoint path back and forth, scares nearby workers, can be fought,
 * and dies after enough hits. It starts hidden in Start. An EnemyBase gives it a path through
 * setMovePositions and later calls activateEnemy, which resets HP, places it on the first waypoint
 * and sets it walking. Arrived and problemOnRoad, hooks overridden from CPeople, pick the next
 * waypoint by moving moveIndex by step. On death HitEnemy starts destroyEnemy, which hides the
 * enemy and hands it to CEnemyController so its base can activate it again later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace game
{
	public class CEnemy : CPeople
	{
		/// <summary>
		/// Animator parameter hashes, computed once and shared by all enemies.
		/// </summary>
		protected static int trigerStop	= Animator.StringToHash("Stop");
		protected static int trigerGo	= Animator.StringToHash("Move");
		protected static int trigerFight 	= Animator.StringToHash("Attack");
		protected static int trigerStopFight 	= Animator.StringToHash("LosingFight");
		protected static int trigerDead 	= Animator.StringToHash("LosingFight");
		protected static int stateDie 	= Animator.StringToHash("Base.Die");
		protected static int stateInHome	= Animator.StringToHash("Base.InHome");
		
		/// <summary>
		/// Waypoint indices for CWaypoins, copied from the list given to setMovePositions; index 0
		/// is the spawn point.
		/// </summary>
		private List<int>	movePositions;
		[SerializeField]
		private float		stopTime = 0f;
		private int			indexNextPosition;
		
		public float 	max_HP = 10;
		private float	current_HP;
		
		private	Collider radar_zone;

		public	bool is_mouse_enter = false;

		private bool			need_show_tip = true;

		private bool fight_enable = false;

		public AudioClip create_enemy;
		public AudioClip kill_enemy;
		public AudioClip hit_enemy;
		public AudioClip hill_enemy;

		public E_ENEMY_TYPES enemy_type;
		protected Animator StateMashine;
		private AudioSource audioSource;

		/// <summary>
		/// moveIndex is the waypoint currently targeted, and step is +1 or -1, the walking
		/// direction along movePositions.
		/// </summary>
		private int moveIndex = -1;
		private int     step= 1;

		void Start ()
		{
			current_HP=max_HP;

			audioSource 	= gameObject.GetComponent<AudioSource>();

			StateMashine 	= CommonIncludes.getChildGameObject(gameObject, "image").GetComponent<Animator>();

			radar_zone 		= CommonIncludes.getChildGameObject(gameObject, "radar_zone").GetComponent<Collider>();

            base.Start();
			// Enemies stay hidden until their base calls activateEnemy.
			setVisible(false);
		}
        public void setMovePositions(List<int> path)
        {
            if (path == null)
                return;

            // The list is copied, so when EnemyBase later clears and refills its own PathPoints in
            // enableBase, this path is not touched.
            movePositions = new List<int>(path);

            moveIndex = 1;
        }

        public void activateEnemy()
        {
            if (movePositions == null)
                return;
            

			// Every activation restarts at full HP, on waypoint 0 and heading toward waypoint 1,
			// so a pooled enemy can be reused after dying.
			current_HP = max_HP;
			moveIndex=1;
			step=1;
			transform.position = CWaypoins.Instance.getPoint(movePositions[0]).position;
			
            if (movePositions.Count > 0)
            {
				StateMashine.SetTrigger(trigerGo);
				moveFromTo(movePositions[moveIndex-1], movePositions[moveIndex]);
            }

            setVisible(true);
        }

		/// <summary>
		/// Обновление
		/// </summary>
		void Update()
		{
			base.Update();
			// While the enemy is alive and not fighting, every worker inside the radar collider's
			// bounds is told to be scared, once per frame.
			if(!fight_enable && isAlive())
			{
				List<CWorker> workers = CUnitController.Instance.getWorkersInZone(radar_zone.bounds, false);
				foreach(CWorker warrior in workers)
					warrior.ScareMe(this);
			}
		}
		
		/// <summary>
		/// Враг жив?
		/// </summary>
		public bool isAlive()
		{
			return current_HP>0;
		}

        protected override void Arrived()
        {
			// Walks back and forth: past either end, the index bounces to the neighbouring
			// waypoint and step flips. Example with 4 waypoints: at index 3 with step 1, 4 is out
			// of range, so it becomes 2 with step -1; at index 0 with step -1, -1 becomes 1 with
			// step 1.
			moveIndex+=step;
			if(moveIndex < 0)
			{
				moveIndex = 1;
				step = -step;
			}
			else if(moveIndex >= movePositions.Count)
			{
				moveIndex = movePositions.Count - 2;
				step = -step;
			}
            moveTo(movePositions[moveIndex]);
        }

		/// <summary>
		/// Проблема на пути
		/// </summary>
        protected override void problemOnRoad(CUniversalObject problem)
        {
			// Turns around at an obstacle and heads back to the waypoint it came from; for
			// example, moving toward 2 with step 1 becomes moving toward 1 with step -1.
			step = -step;
			moveIndex+=step;
            moveTo(movePositions[moveIndex]);
        }


		/// <summary>
		/// Ждем перед следующим путем.
		/// </summary>
		/// <returns>The stop time.</returns>
		IEnumerator waitStopTime()
		{
			pauseMove(true);
			yield return new WaitForSeconds(stopTime);
			pauseMove(false);
		}

		public void startFight(CWorker warrior)
		{
			// Setting fight_enable stops Update from scaring workers while the fight lasts.
			fight_enable = true;
			pauseMove(true);
			nextDirection(warrior.transform.position);
			StateMashine.SetTrigger(trigerFight);
		}

		/// <summary>
		/// Ignores hits once dead or while the die animation plays so a kill is only counted once;
		/// HP falling to zero or below starts the death sequence.
		/// </summary>
		public void HitEnemy(float damage=1)
		{
			if(!isAlive() || StateMashine.GetCurrentAnimatorStateInfo(0).fullPathHash == stateDie)
				return;
			current_HP -= damage;
			if(current_HP>0)
				return;
			fight_enable = false;
			pauseMove(true);
			StateMashine.SetTrigger(trigerDead);
			// Counts the kill toward awards, plays the death sound and schedules removal.
			CInGameAwards.Instance.addProgress("enemy_kill",1);
			CSoundManager.StartSound(this,audioSource,kill_enemy);
			StartCoroutine(destroyEnemy());
		}

		protected virtual IEnumerator destroyEnemy()
		{
			// This is read in the same frame the death trigger is set, so the wait is the length
			// of whatever state layer 0 is in at that moment.
			float	time = StateMashine.GetCurrentAnimatorStateInfo(0).length;
			yield return new WaitForSeconds(time);

			StateMashine.SetTrigger(trigerStop);
			setVisible(false);
			
			// Hands the enemy back to its EnemyBase, which keeps it for a later activateEnemy.
			CEnemyController.Instance.destroyEnemy(this);
		}

		private IEnumerator destroyUniversalEnemy()
		{
			CUniversalObject	uniObj = gameObject.GetComponent<CUniversalObject>();
			float			time   = uniObj.config.getCurrentStage().WorkTime;
			uniObj.startWorking(null);
			yield return new WaitForSeconds(time);
			uniObj.finishWorking(null);
			yield return new WaitForSeconds(0.5f);
		}

		/// <summary>
		/// Указывает на сложность
		/// </summary>
		void OnMouseEnter()
		{
			// Hovering is ignored while a UI panel is open.
			if(CLevelController.Instance.isUIPanelVisible())
				return;
			is_mouse_enter = true;
			StartCoroutine(showArrow());
		}
		IEnumerator showArrow()
		{
			// need_show_tip keeps tips from overlapping: while one shows, new hovers do nothing.
			// If there is no "tip" child, the flag stays false and the tip is not tried again.
			if(!need_show_tip)
				yield break;
			
			need_show_tip=false;
			GameObject tip = CommonIncludes.getChildGameObject(gameObject,"tip");
			if(!tip)
				yield break;
			tip.SetActive(true);
			yield return new WaitForSeconds(3);
			tip.SetActive(false);
			need_show_tip=true;
		}

		/// <summary>
		/// Курсор убрали.
		/// </summary>
		void OnMouseExit()
		{
			is_mouse_enter = false;
		}

		void OnMouseUp()
		{
			// Clicking a living enemy adds it as a target for the hero's FightingWeapon.
			if(isAlive())
				CUnitController.Instance.getWorkerByType(E_PEOPLE_TYPE.E_HERO).GetComponent<FightingWeapon>().addTargetEnemy(this);
		}
	}
}
