/*
 * Lets a worker fight an enemy instead of fleeing. addTargetEnemy sends a free worker after the
 * enemy, and when the worker's ScareMe later forwards that same enemy to tryToScare, startFight
 * stops the worker, turns it to the enemy and starts a coroutine that hits every attack_speed
 * seconds until the enemy dies. stopFight, reached when that coroutine ends or when Update sees
 * the target dead, clears the target and sends the worker home through FreeMe.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using game;

namespace game
{
public class FightingWeapon : MonoBehaviour
{
    public float damage = 1f;
    public float attack_speed = 1f;
    public float max_HP = 100f;
    private float current_HP;
    private CWorker worker;

    /// <summary>
    /// Hides MonoBehaviour.enabled with a flag meaning a fight is running; setting it does not
    /// switch the component off.
    /// </summary>
    public bool enabled { get; private set; }

    public CEnemy target_enemy { get; private set; }

    // Use this for initialization
    void Start()
    {
        // Expects a CWorker on the same object.
        worker = gameObject.GetComponent<CWorker>();

        current_HP = max_HP;
        target_enemy = null;
        enabled = false;
    }

    public bool addTargetEnemy(CEnemy enemy)
    {
        // Only a worker in its free state takes the enemy; otherwise false is returned and nothing
        // changes.
        if (worker.isFreeState())
        {
            target_enemy = enemy;
            worker.setStateTrigger(CWorker.trigerGoToWork);
            worker.FollowTo(enemy);
            
            return true;
        }
        return false;
    }

    // Update is called once per frame
    void Update()
    {
        if (target_enemy && !target_enemy.isAlive())
        {
            stopFight();
        }
    }

    public void tryToScare(CEnemy enemy)
    {
        if (!enemy) return;
        // Only the enemy this worker was sent after starts a fight, and only while no fight is
        // running.
        if (enemy == target_enemy && !enabled)
        {
            startFight(enemy);
        }
    }

    private void startFight(CEnemy enemy)
    {
        print("START FIGHT!");
        enabled = true;
        worker.pauseMove(true);
        worker.nextDirection(enemy.transform.position, false);
        worker.setStateTrigger(CWorker.trigerFight);
        enemy.startFight(worker);

        StartCoroutine(fight(enemy));
    }

    public void stopFight()
    {
        // Ends the fight loop when stopFight comes from Update or from outside the coroutine.
        StopAllCoroutines();
        enabled = false;
        target_enemy = null;
        worker.FreeMe();
    }

    IEnumerator fight(CEnemy enemy)
    {
        if(!enemy) yield break;

        while (enemy.isAlive())
        {
            enemy.HitEnemy(damage);
            // The wait is skipped after the killing hit, so stopFight runs at once.
            if (enemy.isAlive()) yield return new WaitForSeconds(attack_speed);
        }

        stopFight();
    }
}
}
