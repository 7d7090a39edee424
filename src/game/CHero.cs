/*
 * A worker subtype that registers itself with CUnitController on its first Update. In
 * fightWithEnemy it stops, turns toward an enemy and fires the Fight trigger, unless its type is
 * E_TIME.
 */
using UnityEngine;

namespace game
{
	public class CHero : CWorker
	{
		static protected int trigerFight	= Animator.StringToHash("Fight");

		public AudioClip attack_enemy_sound;

		private AudioSource audio_source;

		[SerializeField]
		private float	fightTime = 2;
	
		void Start ()
		{
			base.Start();
			// The AudioSource is added at runtime and preloaded with the attack sound.
			audio_source = gameObject.AddComponent<AudioSource>();
			audio_source.clip = attack_enemy_sound;
		}
		bool isFirstUpdate=true;
		void Update()
		{
			if (isFirstUpdate)
			{
				isFirstUpdate = false;
				CUnitController.Instance.AddHero(this);
			}

			base.Update();
		}

		void fightWithEnemy(CEnemy _enemy)
		{
			if(hero_type == E_PEOPLE_TYPE.E_TIME)
				return;
			pauseMove(true);
			nextDirection(_enemy.transform.position);
			setStateTrigger(trigerFight);
		}
	}
}
