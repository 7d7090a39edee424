/*
 * Drives a worker unit through a work cycle. addTarget sends it to a target, Arrived starts the
 * work there, StopWorking collects the stage's income into a bag and clears the target, and
 * arriving at home deposits the bag into the level. Scares and road problems switch it to panic
 * and send it home, but a FightingWeapon on the same object takes over scares instead. Road
 * properties such as flying, portals and ladders are toggled through setRoadProperty, which
 * remembers the active one in lastPropertyHash. StateMashine and toolsActivator are assigned in
 * Start, so calls that drive the animator need Start to have run.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.AI;
using game;

namespace game
{
    public class CWorker : CPeople, IUniversalWorker
    {
        public bool walking_wait_state = false;
        public bool invisible_wait_state = true;
        /// <summary>
        /// Speed used while working or fleeing; captured from speed in Start before walk_speed can
        /// replace it, and changed by setSpeed.
        /// </summary>
        private float run_speed;

        /// <summary>
        /// Slower speed used for wandering between waypoints while walking_wait_state is set.
        /// </summary>
        [SerializeField] private float walk_speed;
        public float idle_after_work_time;
        /// <summary>
        /// With this true, collected income goes into bag and reaches the level only when the
        /// worker arrives home.
        /// </summary>
        public readonly bool is_bag = true;
        public E_PEOPLE_TYPE hero_type;
        /// <summary>
        /// isFreeState never reports an inactive worker as free.
        /// </summary>
        public bool isInactiv = true;

        /// <summary>
        /// Object the worker is heading to or working at; null while going home or idle.
        /// </summary>
        private CUniversalObject target;
        /// <summary>
        /// Resources carried from finished work; null when empty, and merged across jobs until
        /// deposited at home.
        /// </summary>
        private ResourceList bag;
        private Slider timing_slider;
        /// <summary>
        /// Set by SetWorkAnimation so Update can fill the timing slider with elapsed time divided
        /// by workTime.
        /// </summary>
        private float workTime, startWorkTime;
        private GameObject starRenderer;
        /// <summary>
        /// World rotation of the star taken in Awake and reapplied every frame so the star keeps
        /// one orientation.
        /// </summary>
        private Quaternion starDirection;
        private Animator StateMashine;
        protected ToolsActivator toolsActivator;
        protected bool isScary;

        private GameObject carpet;
        private bool isDance;
        /// <summary>
        /// int.MinValue means no road property is active; otherwise it holds the hash of the
        /// animator bool that setRoadProperty set.
        /// </summary>
        private int lastPropertyHash = int.MinValue;

        /// <summary>
        /// Parameter names are hashed once so Animator calls skip string hashing on every use.
        /// </summary>
        public static readonly int trigerGoToWork = Animator.StringToHash("GoToWork");
        public static readonly int trigerResetTask = Animator.StringToHash("ResetTask");
        public static readonly int trigerFinishWork = Animator.StringToHash("FinishWork");
        public static readonly int trigerEnemyHit = Animator.StringToHash("EnemyHit");
        public static readonly int trigerEnemyMagick = Animator.StringToHash("EnemyMagick");
        public static readonly int trigerArived = Animator.StringToHash("Arived");
        public static readonly int trigerArivedHome = Animator.StringToHash("ArivedHome");
        public static readonly int trigerKill = Animator.StringToHash("Kill");
        public static readonly int trigerEnemyFree = Animator.StringToHash("EnemyFree");
        public static readonly int trigerWin = Animator.StringToHash("Win");
        public static readonly int trigerSadWin = Animator.StringToHash("SadWin");
        public static readonly int trigerFight = Animator.StringToHash("Fight");

        public static readonly int boolLadderUp = Animator.StringToHash("isLadderUp");
        public static readonly int boolLadderDown = Animator.StringToHash("isLadderDown");
        public static readonly int boolFly = Animator.StringToHash("isFly");
        public static readonly int floatSpeed = Animator.StringToHash("Speed");
        public static readonly int floatBag = Animator.StringToHash("isBag");
        public static readonly int boolPortal = Animator.StringToHash("isPortal");



        /// <summary>
        /// Short names of animator states, compared against shortNameHash in isFreeState and
        /// isWorkerInSave.
        /// </summary>
        public static readonly int stateGoBack = Animator.StringToHash("GoBack");
        public static readonly int stateInHome = Animator.StringToHash("InHome");

        /// <summary>
        /// Works as a toggle: the first call sets the named bool and records it, and the next call
        /// clears whatever was recorded, whatever name it is given.
        /// </summary>
        protected override void setRoadProperty(string property)
        {
            if (lastPropertyHash == int.MinValue) Debug.Log("setRoadProperty " + property);
            else Debug.Log("resetRoadProperty " + property);
            if (lastPropertyHash == int.MinValue)
            {
                int hashedProperty = Animator.StringToHash(property);
                StateMashine.SetBool(hashedProperty, true);
                lastPropertyHash = hashedProperty;

                if (hashedProperty == boolFly)
                {
                    // The carpet is shown for flight, so the Speed parameter is dropped to 0.
                    StateMashine.SetFloat(floatSpeed, 0);
                    carpet.SetActive(true);
                }

                if (hashedProperty == boolPortal)
                {
                    // A portal makes travel near instant and hides the worker; a speed of 2
                    // becomes 2000 and is divided back to 2 by the clearing call.
                    speed *= 1000;
                    setVisible(false);
                }
            }
            else
            {

                if (lastPropertyHash == boolPortal)
                {
                    speed /= 1000;
                    setVisible(true);
                }

                // The carpet is hidden and the Speed parameter restored on every clear, which
                // undoes the fly case without checking for it.
                carpet.SetActive(false);

                StateMashine.SetFloat(floatSpeed, speed);
                StateMashine.SetBool(lastPropertyHash, false);

                lastPropertyHash = int.MinValue;
            }
        }

        /// <summary>
        /// On a ladder, reversing flips the up and down bools and the remembered hash, so the later
        /// clearing call in setRoadProperty resets the bool that is now set.
        /// </summary>
        protected override void SwapDirection()
        {
            if (StateMashine.GetBool(boolLadderUp) || StateMashine.GetBool(boolLadderDown))
            {
                invertStateMashineBool(boolLadderUp);
                invertStateMashineBool(boolLadderDown);
                lastPropertyHash = lastPropertyHash == boolLadderUp ? boolLadderDown : boolLadderUp;
            }
        }

        protected void invertStateMashineBool(int id)
        {
            bool b = !StateMashine.GetBool(id);
            StateMashine.SetBool(id, b);
        }

        public bool isFreeState()
        {
            // Free means active, no target, layer 1 in GoBack or InHome, and a bag parameter below
            // 1, which StopWorking sets to 1 and arriving home resets to 0.
            AnimatorStateInfo stateMashineStatus = StateMashine.GetCurrentAnimatorStateInfo(1);
            return !isInactiv && target == null && (stateMashineStatus.shortNameHash == stateGoBack || stateMashineStatus.shortNameHash == stateInHome) && StateMashine.GetFloat(floatBag) < 1f;
        }

        public bool isWorkerInPanic()
        {
            // Panic ends once layer 0 reaches the home state, and the flag stays false until
            // ScareMe sets it again.
            isScary &= !isWorkerInSave();
            return isScary;
        }

        public virtual void ScareMe(CEnemy _enemy = null)
        {
            // Ignored while already fleeing or when at home.
            if (isScary) return;
            if (isInHome()) return;
            // A fighting worker does not flee; the enemy is passed to its FightingWeapon, which
            // starts a fight only for the enemy it was sent after.
            if (gameObject.GetComponent<FightingWeapon>())
            {
                gameObject.GetComponent<FightingWeapon>().tryToScare(_enemy);
                return;
            }
            speed = run_speed;
            StateMashine.SetFloat(floatSpeed, speed);
            isScary = true;

            // Clears a pending EnemyFree before moveBackPanic sets EnemyHit and EnemyFree again.
            StateMashine.ResetTrigger(trigerEnemyFree);
            CUnitController.Instance.removeWorkerTarget(target, false);
            moveBackPanic();
        }

        public virtual void FreeMe()
        {
            setStateTrigger(trigerFinishWork);
            goHome();
            
        }

        protected void moveBackPanic()
        {
            // Both triggers are set together, and the particle effect stays on until Arrived
            // reaches home.
            setStateTrigger(trigerEnemyHit);
            setStateTrigger(trigerEnemyFree);
            setEffectByName("scary_particle", true);
            goHome();
        }

        protected void putToSleep()
        {
            setStateTrigger(trigerEnemyMagick);
            pauseMove(true);
        }

        public override void setVisible(bool b)
        {
            base.setVisible(b);
            if (starRenderer) starRenderer.GetComponent<Renderer>().enabled = b;
        }

        /// <summary>
        /// Returns true only when income went into the bag, so that StopWorking marks the worker as
        /// carrying.
        /// </summary>
        private bool GetResoursesFromTarget()
        {
            if (!target) return false;

            var res = target.config.getCurrentStage().Incom.Resources;
            CLevelController.Instance.AddHidenResources(res);
            // No target, missing income or empty income yields false and leaves bag unchanged.
            if (res == null || res.isEmpy()) return false;
            // Bonuses are applied to the income before it is stored.
            res = CLevelController.Instance.UseAllIncomeResourcesBonus(res);


            if (!is_bag)
                CLevelController.Instance.AddResource(res);
            else
            {
                // A bag not yet carried home keeps its contents.
                if (bag != null) foreach (var r in bag) res.AddResource(r.Key, r.Value);
                bag = res;
            }
            return is_bag;
        }

        public void SetWorkAnimation(string animationName, float animationTime)
        {
            toolsActivator.SetReady();
            // Plays directly on layer 2 and records the start and the duration; with animationTime
            // 4 started at 10 s, Update sets the slider to 0.5 at 12 s.
            StateMashine.Play(animationName, 2);
            startWorkTime = Time.time;
            workTime = animationTime;
        }

        public void setStateTrigger(int t)
        {
            // Every trigger sent through here first calls SetReady; toolsActivator is assigned at
            // the end of Start, so this needs Start to have run.
            toolsActivator.SetReady();
            StateMashine.SetTrigger(t);
        }


        protected override void Arrived()
        {
            Debug.Log("Arrived");
            // At a target the work begins and the worker faces the target's final direction; the
            // return skips the wandering step below.
            if (target)
            {
                target.startWorking(this);
                setStateTrigger(trigerArived);
                nextDirection(target.FinalDirection);
                return;
            }
            else if (isInHome())
            {
                // At home the bag parameter is reset so isFreeState can succeed, the bag is
                // deposited and the panic ends.
                StateMashine.SetFloat(floatBag, 0f);
                setEffectByName("scary_particle", false);
                // Waiting workers stay hidden when invisible_wait_state is set.
                setVisible(!invisible_wait_state);
                if (bag != null)
                    CLevelController.Instance.AddResource(bag);
                bag = null;
                isScary = false;

                // Faces a point one unit below its own position.
                nextDirection(transform.position - new Vector3(0f, 1f));
                
                // Checked so ArivedHome is not fired again when layer 0 is already in InHome.
                if (!getCurrentStateInfo().IsName("InHome"))
                    setStateTrigger(trigerArivedHome);

            }
            // Reached at home, or with neither a target nor home; a wandering worker picks another
            // random free waypoint on each such arrival.
            if (walking_wait_state)
            {
                speed = walk_speed;
                StateMashine.SetFloat(floatSpeed, speed);
                moveTo(CWaypoins.Instance.getRandomFreePoint());
            }
        }

        protected override void problemOnRoad(CUniversalObject problem)
        {
            // The target is released before the base handles the problem and the worker panics
            // home.
            if (target) CUnitController.Instance.removeWorkerTarget(target, false);
            base.problemOnRoad(problem);
            moveBackPanic();
        }

        /// <summary>
        /// Hides the base Awake; with no star child, starRenderer stays null and every star use is
        /// skipped.
        /// </summary>
        new private void Awake()
        {
            Transform star = transform.Find("star");
            if (!star) return;
            starRenderer = star.gameObject;
            starDirection = starRenderer.transform.rotation;
        }

        new protected void Start()
        {
            // Requires an image child that holds a carpet child, since the Find chain has no null
            // check.
            carpet = transform.Find("image").Find("carpet").gameObject;
            StateMashine = CommonIncludes.getChildGameObject(gameObject, "image").GetComponent<Animator>();
            base.Start();
            if (CommonIncludes.getChildGameObject(gameObject, "timing") != null) {
                timing_slider = CommonIncludes.getChildGameObject(gameObject, "timing").GetComponent<Slider>();
                timing_slider.gameObject.SetActive(false);
            }

            if (invisible_wait_state)
            {
                setVisible(false);
            }
            nextDirection(transform.position - new Vector3(0f, 1f), true);
            // speed still holds its base value here and becomes the run speed before wandering
            // swaps in walk_speed.
            run_speed = speed;
            StateMashine.SetFloat(floatSpeed, speed);
            if (walking_wait_state)
            {
                speed = walk_speed;
                StateMashine.SetFloat(floatSpeed, speed);
                moveTo(CWaypoins.Instance.getRandomFreePoint());

            }
            toolsActivator = gameObject.GetComponentInChildren<ToolsActivator>();
        }

        new void Update()
        {
            if (timing_slider && timing_slider.IsActive())
            {
                timing_slider.value = (Time.time - startWorkTime) / workTime;
            }
            base.Update();
            // Reapplied every frame after base.Update, keeping the star's world rotation fixed.
            if (starRenderer) starRenderer.transform.rotation = starDirection;
        }

        public void setSpeed(float _new_speed)
        {
            run_speed = _new_speed;
            // While the worker wanders idly its walk speed is kept; the new run speed applies at
            // the next addTarget or ScareMe.
            if (walking_wait_state && isFreeState()) return;
            speed = _new_speed;
            StateMashine.SetFloat(floatSpeed, speed);
        }

        public bool isWorkerInSave()
        {
            // stateInHome hashes the short state name, so the short name hash is compared, here
            // on layer 0.
            return StateMashine.GetCurrentAnimatorStateInfo(0).shortNameHash == stateInHome;
        }

        public AnimatorStateInfo getCurrentStateInfo()
        {
            return StateMashine.GetCurrentAnimatorStateInfo(0);
        }

        public void setDanceState(bool isHappy)
        {
            // Stops and pauses the worker, faces it down and resets the task before the win or sad
            // win trigger.
            ForceStop(true);
            // Nothing here clears isDance, so goHome stays blocked afterwards.
            isDance = true;
            pauseMove(true);
            nextDirection(transform.position - new Vector3(0f, 1f), false);
            setStateTrigger(trigerResetTask);
            if (isHappy) setStateTrigger(trigerWin);
            else setStateTrigger(trigerSadWin);
        }

        public void addTarget(CUniversalObject _target, Vector3 _offset)
        {
            // A worker still holding a bag skips the GoToWork trigger.
            if (bag == null) setStateTrigger(trigerGoToWork);
            target = _target;
            speed = run_speed;
            StateMashine.SetFloat(floatSpeed, speed);
            moveTo(target.getPlacePos(), _offset);
            // Shown because a waiting worker may be hidden.
            setVisible(true);
        }

        public CUniversalObject getTarget()
        {
            return target;
        }

        public void removeTarget(CUniversalObject _target)
        {
            // Ignored unless it is the current target.
            if (target != _target) return;
            if (timing_slider) timing_slider.gameObject.SetActive(false);
            setStateTrigger(trigerResetTask);
            target = null;
            goHome();
        }

        public void StopWorking(CUniversalObject obj)
        {
            if (obj != target) return;
            if (timing_slider != null) timing_slider.gameObject.SetActive(false);
            setStateTrigger(trigerFinishWork);
            // Bag parameter 1 marks the worker as carrying, and isFreeState then reports false
            // until arriving home resets it; the worker is not sent home here.
            if (GetResoursesFromTarget()) StateMashine.SetFloat(floatBag, 1);
            target = null;
        }
    
        /// <summary>
        /// Explicit interface member that exposes hero_type as the worker type.
        /// </summary>
        E_PEOPLE_TYPE IUniversalWorker.worker_type
        {
            get
            {
                return hero_type;
            }
        }

        public bool bagContainsKey(Sprite key)
        {
            // A worker with no bag reports no key.
            return bag != null ? bag.ContainsKey(key) : false;
        }

        public void resetBag()
        {
            bag = null;
        }

        public int getBagProductCount(Sprite key)
        {
            int count = 0;
            // TryGetValue leaves 0 for a missing key.
            bag.TryGetValue(key, out count);
            return count;
        }

        public bool starActive
        {
            // Reads false and ignores writes when there is no star.
            get { return starRenderer ? starRenderer.activeSelf : false; }
            set { if (starRenderer) starRenderer.SetActive(value); }
        }

        public void goHome()
        {
            // Dancing workers ignore every request to go home, including those from panic and
            // removeTarget.
            if (isDance) return;
            base.goHome();
        }
    }
}
