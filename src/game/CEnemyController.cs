/*
 * Owns a level's enemy bases and gives other code one access point to their enemies. On Start,
 * each EnemyBase is enabled with the point list of the Graf component on this object whose
 * graph_name matches its path_name. The base turns those points into waypoints, fills a pool of
 * enemies and runs its spawn coroutine on this controller. Dead enemies come back through
 * destroyEnemy, and getEnemiesInZone collects visible, living enemies from every base.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace game
{
    public class CEnemyController : MonoBehaviour
    {
        public static CEnemyController Instance { get; private set; }
        public List<EnemyBase> enemies_base;
        void OnEnable()
        {
            // Instance is set in OnEnable, so it exists before Start enables the bases that use
            // it.
            Instance = this;
        }
        void Start()
        {
            foreach(EnemyBase _base in enemies_base)
                _base.enableBase(getPathByName(_base.path_name));
        }
        List<Vector3> getPathByName(string name)
        {
            Graf[] graphs = GetComponents<Graf>();

            foreach(Graf graph in graphs)
            {
                if(graph.graph_name == name)
                    return graph.points;
            }

            // With no matching Graf this returns null, and enableBase then leaves the base
            // disabled.
            return null;
        }
        public void destroyEnemy(CEnemy _enemy)
        {
            foreach(EnemyBase _base in enemies_base)
            {
                // Stops at the first base whose pool holds the enemy.
                if(_base.removeEnemy(_enemy))
                    break;
            }
        }
        public List<CEnemy> getEnemiesInZone(Bounds zone)
        {
            List<CEnemy> enemies = new List<CEnemy>();

            foreach(EnemyBase _base in enemies_base)
            {
                foreach(CEnemy enemy in _base.enemies)
                {
                    Vector3 pos=enemy.gameObject.transform.position;
                    // Z is replaced by the zone's centre z, so only x and y decide containment.
                    pos.z=zone.center.z;
                    if(zone.Contains(pos) && enemy.isVisible() && enemy.isAlive())
                        enemies.Add(enemy);
                }
            }

            return enemies;
        }
        
    }

    [System.Serializable]
	public class EnemyBase
	{
        /// <summary>
        /// Enable keeps moveNextEnemy looping; clearing it ends the loop at its next check.
        /// </summary>
        public bool Enable = false;
        public string path_name;
        /// <summary>
        /// Indices of the waypoints nearest to the graph's points, given to each enemy through
        /// setMovePositions.
        /// </summary>
        private List<int> PathPoints;
        public CEnemy enemyPrefrab;

        [SerializeField]
        private GameObject RespawnObject;

		[SerializeField]
        private int MaxCount=1;
		/// <summary>
		/// The number of active enemies; the pool keeps the active ones at indices below
		/// currentCount.
		/// </summary>
		private int currentCount = 0;
		[SerializeField]
		private float Timer 	= 30;
		[SerializeField]
		private float StartTimer 	= 10;
		public List<CEnemy> enemies;

		public EnemyBase()
		{
			Enable = false;
			enemies = new List<CEnemy>(MaxCount);
            PathPoints = new List<int>();
		}
		public void enableBase(List<Vector3> path )
		{
			if(path == null || RespawnObject == null)
                return;
			
            Enable = true;

            PathPoints.Clear();

            foreach(Vector3 pos in path)
            {
                // Each graph point becomes the index of its nearest waypoint.
                PathPoints.Add(CWaypoins.Instance.getNearPoint(pos));
            }
			// The pool is filled only once, so enabling the base again reuses its enemies.
			if(enemies.Count == 0)
			{
				for(int count = 0; count < MaxCount;count++)
				{
                    createNewEnemy(false);
				}
			}
			// EnemyBase is not a MonoBehaviour, so its coroutine runs on the controller.
			CEnemyController.Instance.StartCoroutine(moveNextEnemy());
		}

        public void disableBase()
        {
            Enable = false;
            CEnemyController.Instance.StopCoroutine(moveNextEnemy());
        }

        void createNewEnemy(bool isActive)
        {
            CEnemy enemy = MonoBehaviour.Instantiate(enemyPrefrab); 

            enemy.setMovePositions(PathPoints);

            enemies.Add(enemy);
        }

		public IEnumerator moveNextEnemy()
		{
            while (Enable)
            {
                // Spawning ends for good once the respawn object is deactivated or its
                // CUniversalObject stage drops below 0.
                if (!RespawnObject.activeSelf)
                {
                    disableBase();
                    break;
                }

                if(RespawnObject.GetComponent<CUniversalObject>() && RespawnObject.GetComponent<CUniversalObject>().config.current_stage < 0)
                {// кончилась бокситовая шахта.
                    disableBase();
                    break;
                }



                // The first enemy comes after StartTimer, the later ones after Timer.
                yield return new WaitForSeconds(StartTimer > 0 ? StartTimer : Timer);

                // Zeroing StartTimer switches later waits to Timer. With StartTimer 10 and Timer
                // 30, enemies appear at about 10, 40 and 70 seconds, one per wait, while the pool
                // still has inactive ones.
                StartTimer = 0;
                if (currentCount < MaxCount)
                {
                	enemies[currentCount].activateEnemy();
                    Debug.Log("GOGOGO enemy");
                    currentCount++;
                }
            }
		}

		public bool removeEnemy(CEnemy _enemy)
		{
            int index = enemies.FindIndex(e => e.Equals(_enemy));

            bool res = index >= 0;
            
            // Removal swaps the dead enemy into the last active slot and shrinks the count, so the
            // next spawn reactivates it. Example: [A,B,C] with currentCount 3; removing A gives
            // [C,B,A] with currentCount 2, so enemies[2], which is A, spawns next.
            if (res)
            {
                currentCount--;
                var tmp = enemies[index];
                enemies[index] = enemies[currentCount];
                enemies[currentCount] = tmp;
            }


            return res;
		}
    }
}
