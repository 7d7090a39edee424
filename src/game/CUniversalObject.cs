/*
 * Drives one clickable level object through the numbered stages in its CObjectConfig. A left click
 * checks resources and reachability, pays the stage price and asks CUnitController to send workers
 * to this object's offset points. Arriving workers call startWorking, which starts a timer
 * coroutine that ends in finishWorking. finishWorking moves config.current_stage to NextStage and
 * starts the next stage on its own when it needs only time or a click. The counters
 * current_V_marker_visible (slots requested), current_workers (workers arrived) and endWorkCount
 * (work finished) carry this state between the calls. LevelStart must run first, because it fills
 * the collider, markers, offsets, sound source and place_pos that every later call uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace game
{
    public class CUniversalObject : MonoBehaviour
    {
        public string Name;

        [SerializeField]
        private string nameTitle;

        public CObjectConfig config;

        Renderer rend;
        private AudioSource stage_sound;
        /// <summary>
        /// Renderers of the children marker_V, marker_V1, marker_V2 and so on, in that order;
        /// marker i is shown while worker slot i has been requested.
        /// </summary>
        private List<Renderer> V_Markers = new List<Renderer>(1);
        /// <summary>
        /// World positions that workers are sent to, one per worker slot; if the object has no
        /// offset children, the single entry is the position of its waypoint.
        /// </summary>
        private List<Vector3> Offsets = new List<Vector3>(1);
        /// <summary>
        /// Slot i holds the worker that fills stage.Workers[i]; there are five slots, all cleared
        /// between stages by resetArrivedWorkers.
        /// </summary>
        private IUniversalWorker[] arrivedWorkers = new IUniversalWorker[5];
        private HitImage main_image;

        private Transform ReachableMarkTransform;
        private Collider2D uniCollider;
        private bool IsReachable;

        /// <summary>
        /// Number of worker slots requested by clicks; showMarker_V keeps it between zero and the
        /// number of marker renderers.
        /// </summary>
        private int current_V_marker_visible;
        private int worker_offset_point_number;
        private float current_work_time;
        /// <summary>
        /// Workers that have arrived and started on the current stage; finishWorking decrements it
        /// and resetSound sets it to zero.
        /// </summary>
        private int current_workers;
        /// <summary>
        /// Counts finished work on a parallel stage until it reaches the stage's worker count;
        /// finishWorking resets it to zero when the stage advances.
        /// </summary>
        private int endWorkCount;

        [HideInInspector]
        public BubbleInfoEvent OnBubbleInfoApdate = new BubbleInfoEvent();

        Slider timing_slider;

        private bool isRednesOn;
        /// <summary>
        /// The running tint coroutine, kept so that a new red or white flash can stop the previous
        /// one first.
        /// </summary>
        private Coroutine curentColorEnum;
        private bool isWhitenOn;

        /// <summary>
        /// Stage that finishWorking switches to; whatever starts work sets it to current_stage + 1
        /// beforehand.
        /// </summary>
        public int NextStage
        {
            get;
            set;
        }

        /// <summary>
        /// Index of the waypoint nearest the offset_point child, or nearest the object itself; set
        /// once in LevelStart.
        /// </summary>
        public int place_pos
        {
            get;
            private set;
        }

        public void setMainImage(HitImage _mainImage)
        {
            main_image = _mainImage;
        }

        public string NameTitle
        {
            get
            {
                return nameTitle;
            }

            set
            {
                // Stores the localized text looked up by the key, so the getter returns display
                // text rather than the key.
                nameTitle = TextReplaceController.getTextByKey(value);
            }
        }

        public Vector3 FinalDirection { get; private set; }

        public int getVMarkerState()
        {
            return current_V_marker_visible;
        }

        /// <summary>
        /// One-time setup: finds the child helpers, registers the object on the waypoint graph and
        /// starts the first stage if it needs no click.
        /// </summary>
        public void LevelStart()
        {
            ReachableMarkTransform = transform.Find("reachable_mark");

            Canvas canvas = GetComponentInChildren<Canvas>();
            if (canvas)
            {
                // A negative world x scale means a parent mirrors the object; negating the
                // canvas's local x makes its world scale positive again, so the UI is not drawn
                // mirrored.
                if(canvas.transform.lossyScale.x < 0)
                {
                    canvas.transform.localScale = new Vector3(- canvas.transform.localScale.x, canvas.transform.localScale.y, canvas.transform.localScale.z);
                }
            }

            uniCollider = GetComponent<Collider2D>();
            rend = GetComponent<Renderer>();
            stage_sound = gameObject.AddComponent<AudioSource>();
            main_image = gameObject.GetComponentInChildren<HitImage>(true);

            Vector3 spawn_pos = transform.position;
            GameObject offset_point = CommonIncludes.getChildGameObject(gameObject, "offset_point");
            if (offset_point)
                spawn_pos = offset_point.transform.position;

            // Defaults to the object's own position when there is no final_direction child.
            FinalDirection = transform.position;
            if (transform.Find("final_direction"))
                FinalDirection = transform.Find("final_direction").position;

            place_pos = CWaypoins.Instance.getNearPoint(spawn_pos);

            GameObject timing = CommonIncludes.getChildGameObject(gameObject, "timing");
            if (timing)
            {
                timing_slider = timing.GetComponent<Slider>();
                timing_slider.gameObject.SetActive(false);
            }

            GameObject V_marker = CommonIncludes.getChildGameObject(gameObject, "marker_V");
            int V_marker_ind = 1;
            // Looks up marker_V, then marker_V1, marker_V2 and so on, stopping at the first name
            // that does not exist; flipX undoes mirroring from the parent's scale.
            while (V_marker)
            {
                V_Markers.Add(V_marker.GetComponent<Renderer>());
                V_marker.GetComponent<SpriteRenderer>().flipX = V_marker.transform.lossyScale.x < 0;
                V_marker = CommonIncludes.getChildGameObject(gameObject, "marker_V" + V_marker_ind);
                V_marker_ind++;
            }

            GameObject offset = CommonIncludes.getChildGameObject(gameObject, "offset");
            int offset_ind = 1;
            while (offset)
            {
                Offsets.Add(offset.transform.position);
                offset = CommonIncludes.getChildGameObject(gameObject, "offset" + offset_ind);
                offset_ind++;
            }

            // Without this fallback, Offsets[0] in OnMouseUp would have no entry on objects that
            // have no offset children.
            if (Offsets.Count == 0)
            {
                Offsets.Add(CWaypoins.Instance.getPoint(place_pos).position);
            }

            // These calls can finish the stage or start work at once, so they come after the
            // markers, offsets and place_pos are set.
            startIfTimingWork();
            startIfOnlyClickWork();

            // Keeps the reachable mark's enough / not-enough state current whenever resources
            // change.
            CLevelController.Instance.OnResourceCountChange.AddListener(SetReachableMarkBright);

            // A danger point costs 1000 instead of 1 in CWaypoins path search and is not expanded
            // when reachable points are marked, so the object blocks the path through its own
            // waypoint.
            CWaypoins.Instance.getPoint(place_pos).setDanger(true);
            config.DefaultInteraction.Invoke();
        }

        /// <summary>
        /// Right click cancels work: if more slots are requested than workers have arrived, the
        /// pending targets are removed, and on a non-parallel stage the worker is also freed.
        /// </summary>
        void OnMouseOver()
        {
            if (config.current_stage == -1)
            {
                return;
            }

            if (Input.GetMouseButtonUp(1))
            {
                if(current_V_marker_visible > current_workers)
                {
                    CLevelController.Instance.Bubble.NeedResourcesSound();
                    bool need_free_worker = !config.getCurrentStage().isPapallelWorks;
                    CUnitController.Instance.removeWorkerTarget(this, need_free_worker);
                }
                else
                {
                    ReSetReachableMarkActiv();
                }
            }
        }

        /// <summary>
        /// Highlights the object and shows its info bubble, unless a UI panel is open or the object
        /// has finished (stage -1).
        /// </summary>
        private void OnMouseEnter()
        {
            if (CLevelController.Instance.isUIPanelVisible())
            {
                return;
            }

            if (config.current_stage == -1)
            {
                return;
            }

            GameController.setCursor(CURSOR_TYPE.HIT_CURSOR);

            if (main_image)
            {
                Color color = CommonIncludes.ConvertColor(150, 150, 150, 128);
                main_image.SetBaseColor(color);
            }

            Stage current_stage = config.getCurrentStage();
            // The bubble describes the next slot still to be requested. Once every slot is taken,
            // or there is no stage, it falls back to a time bubble whose counters are zeroed.
            if (current_stage != null && current_stage.Workers.Length > current_V_marker_visible)
            {
                BubbleInfo info = new BubbleInfo(
                    nameTitle, transform.position, current_stage.Need.Resources, current_stage.Incom.Resources, current_stage.Workers[current_V_marker_visible].workerType, current_stage.Need.NeedShow);

                OnBubbleInfoApdate.Invoke(info);

                CLevelController.Instance.Bubble.ShowBubble(info);
            }
            else
            {
                BubbleInfo info = new BubbleInfo(
                    nameTitle, transform.position, null, null, E_PEOPLE_TYPE.E_TIME, null);

                OnBubbleInfoApdate.Invoke(info);

                info.afterCount = 0;
                info.timesLeft = 0;
                CLevelController.Instance.Bubble.ShowBubble(info);

            }
        }

        private void OnMouseExit()
        {
            CLevelController.Instance.Bubble.hideBubble();

            if(main_image)
            {
                Color color = CommonIncludes.ConvertColor(128, 128, 128, 128);
                main_image.SetBaseColor(color);
            }
        }

        /// <summary>
        /// Left click: goes through the guards below in order, and only if all pass does it
        /// dispatch workers, show a marker and pay the price.
        /// </summary>
        public void OnMouseUp()
        {
            if (!isActiv())
            {
                return;
            }

            if (!isActiv() || config.current_stage == 0)
            {
                return;
            }

            Stage stage = config.getCurrentStage();

            // Ignores the click once every slot is requested; for example, two workers and two
            // visible markers stop here.
            if (current_V_marker_visible > 0 && current_V_marker_visible >= stage.Workers.Length)
            {
                return;
            }

            // A stage with a NeedShow requirement, or one the player cannot afford, only flashes
            // red and plays a sound.
            if (stage.Need.NeedShow || !CLevelController.Instance.EnoughResources(stage.Need.Resources))
            {
                CLevelController.Instance.Bubble.NeedResourcesSound();

                startColorEnum(redness());

                return;
            }

            // A stage with no workers completes on the click itself.
            if (stage.Workers.Length <= 0)
            {
                finishWorking(null);
                return;
            }

            // Time-driven stages run from startIfTimingWork and do not respond to clicks.
            if (stage.Workers[0].workerType == E_PEOPLE_TYPE.E_TIME)
            {
                return;
            }

            // Every worker type the stage needs must be able to reach place_pos; otherwise nothing
            // is sent.
            foreach (StageNeedWorker stageWorker in stage.Workers)
            {
                if (!CUnitController.Instance.HeroCanCame(stageWorker.workerType, place_pos))
                {
                    CLevelController.Instance.Bubble.BadClickSound();

                    startColorEnum(redness());

                    return;
                }
            }

            int new_index = current_V_marker_visible;

            // Both worker types are requested with the first click to the first offset point; any
            // later click is ignored.
            if (stage.isTwoWorkerTypes)
            {
                if(new_index > 0)
                {
                    return;
                }

                E_PEOPLE_TYPE first_worker_type = stage.Workers[0].workerType;
                E_PEOPLE_TYPE second_worker_type = stage.Workers[1].workerType;
                CUnitController.Instance.addWorkerTarget(this, first_worker_type, Offsets[new_index], second_worker_type);
            }
            else if(stage.isPapallelWorks)
            {
                if (new_index >= stage.Workers.Length)
                {
                    return;
                }
                CUnitController.Instance.addWorkerTarget(this, stage.Workers[new_index].workerType, Offsets[new_index]);
            }
            else
            {
                if (new_index > 0)
                {
                    return;
                }
                for (int i = 0; i < stage.Workers.Length; i++)
                {
                    StageNeedWorker workerNeed = stage.Workers[i];
                    if (workerNeed.workerType != E_PEOPLE_TYPE.E_CLICK)
                    {
                        CUnitController.Instance.addWorkerTarget(this, workerNeed.workerType, Offsets[i]);
                    }
                }
            }

            // The marker count goes up before the price is taken, and resetObject refunds the same
            // price through giveBackPrice.
            showMarker_V(true);
            StartCoroutine(mainImageJump());
            CLevelController.Instance.EnoughAndConsiderPrice(config.getCurrentStage().Need.Resources);
            // Restores the normal colour and hides the bubble; the hit cursor is set again because
            // the pointer is still over the object.
            OnMouseExit();
            GameController.setCursor(CURSOR_TYPE.HIT_CURSOR);

            CLevelController.Instance.Bubble.ClickSound();
        }

        /// <summary>
        /// Wobbles the main image for about half a second: t goes from -0.5 to 0, so sin(8πt) makes
        /// two full cycles and the scale swings by |A| around 1. The sign of the scale is kept, and
        /// the image ends at scale ±1.
        /// </summary>
        private IEnumerator<WaitForEndOfFrame> mainImageJump()
        {
            Vector3 local = main_image.transform.localScale;
            Vector3 startLocalScale = new Vector3(Mathf.Sign(local.x), Mathf.Sign(local.y), Mathf.Sign(local.z));
            float A = -0.027283706f;
            float t = -0.5f;
            float k;
            while (t < 0)
            {
                t += Time.deltaTime;
                k = 1 + A * Mathf.Sin(8 * Mathf.PI * t);
                main_image.transform.localScale = startLocalScale * k;
                yield return null;
            }

            main_image.transform.localScale = startLocalScale;
        }

        /// <summary>
        /// False while a UI panel is open or when current_stage is outside 0 to arr_stage.Length; a
        /// finished object (-1) is therefore inactive.
        /// </summary>
        private bool isActiv()
        {
            if (CLevelController.Instance.isUIPanelVisible())
            {
                return false;
            }

            if (config.current_stage < 0 || config.current_stage > config.arr_stage.Length)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// true shows the marker at the current count and then increments; false hides the last
        /// shown marker and then decrements. For example, count 2 with false hides V_Markers[1] and
        /// leaves 1. An index outside V_Markers leaves the count unchanged.
        /// </summary>
        public void showMarker_V(bool b)
        {
            int markerIndex = b ? current_V_marker_visible : current_V_marker_visible - 1;
            if (markerIndex < 0 || markerIndex >= V_Markers.Count)
                return;
            V_Markers[markerIndex].enabled = b;

            if (b)
            {
                current_V_marker_visible++;
            }
            else
            {
                current_V_marker_visible--;
            }

            if (current_V_marker_visible < 0)
            {
                current_V_marker_visible = 0;
            }
            ReSetReachableMarkActiv();
        }

        /// <summary>
        /// Only shows or hides marker_X while some slot of the current stage is still unrequested;
        /// the child is looked up again on each call.
        /// </summary>
        public void showMarker_X(bool b)
        {
            if(current_V_marker_visible >= config.getCurrentStage().Workers.Length)
                return;
            GameObject marker_X = CommonIncludes.getChildGameObject(gameObject, "marker_X");
            if (marker_X)
            {
                marker_X.GetComponent<Renderer>().enabled = b;
            }
        }

        /// <summary>
        /// Cancels requested work on the current stage. With _all_targets, or on a non-parallel
        /// stage, every marker is removed; otherwise only the last one is.
        /// </summary>
        public void resetObject(bool _all_targets = false)
        {
            Stage stage = config.getCurrentStage();
            if (_all_targets || !stage.isPapallelWorks)
            {
                while (current_V_marker_visible > 0)
                {
                    showMarker_V(false);
                    // Each marker of a parallel stage was a paid click; the last is refunded below.
                    if (stage.isPapallelWorks && current_V_marker_visible > 0)
                        giveBackPrice();
                }
            }
            else
            {
                showMarker_V(false);
            }

            // Also stops any work timer, so finishWorking is not reached for the cancelled work.
            StopAllCoroutines();
            resetArrivedWorkers();
            // Example: three markers on a parallel stage with _all_targets get two refunds in the
            // loop, at counts 2 and 1, and this one makes three.
            giveBackPrice();
            resetSound();
            
            uniCollider.enabled = true;
        }

        /// <summary>
        /// Called when a worker reaches the object. The worker takes the first empty slot whose
        /// type matches its own.
        /// </summary>
        public void startWorking(IUniversalWorker _worker)
        {
            current_workers++;

            Stage stage = config.getCurrentStage();

            NextStage = config.current_stage + 1;

            for (int i = 0; i < stage.Workers.Length; i++)
            {
                if (arrivedWorkers[i] == null)
                {
                    if(stage.Workers[i].workerType == _worker.worker_type)
                    {
                        arrivedWorkers[i] = _worker;
                        if (stage.isPapallelWorks)
                        {
                            // On a parallel stage each worker animates, and gets its own timer
                            // below, as soon as it arrives.
                            _worker.SetWorkAnimation(stage.Workers[i].Animation, stage.WorkTime);
                        }
                        break;
                    }
                }
            }

            // A non-parallel stage waits for its whole crew: with two workers, the first arrival
            // returns here and the second goes on.
            if(!stage.isPapallelWorks && current_workers < stage.Workers.Length)
            {
                return;
            }

            current_work_time = stage.WorkTime;

            stage.interaction.StartInteraction.Invoke(current_work_time);

            if (!stage.isPapallelWorks)
            {
                for (int i = 0; i < stage.Workers.Length; i++)
                {
                    if (arrivedWorkers[i] != null)
                    {
                        arrivedWorkers[i].SetWorkAnimation(stage.Workers[i].Animation, stage.WorkTime);
                    }
                }
            }

            // A negative WorkTime means the click worker has no timer; other workers then end
            // after two seconds.
            if(stage.WorkTime >= 0)
            {
                StartCoroutine(endWorkAfterTime(_worker, stage.WorkTime));
            }
            else
            {
                if(_worker.worker_type != E_PEOPLE_TYPE.E_CLICK)
                {
                    StartCoroutine(endWorkAfterTime(_worker, 2.0f));
                }
            }
        }

        /// <summary>
        /// The collider is off while the work runs, so the object ignores clicks. Afterwards the
        /// reachable mark is moved back if the 1000 x shift from the start methods is still
        /// applied. This runs as a coroutine, so StopAllCoroutines in resetObject cancels it.
        /// </summary>
        IEnumerator<WaitForSeconds> endWorkAfterTime(IUniversalWorker worker, float workTime)
        {
            if(uniCollider)
            {
                uniCollider.enabled = false;
            }
            yield return new WaitForSeconds(workTime);

            if(ReachableMarkTransform && ReachableMarkTransform.position.x > 100f)
            {
                ReachableMarkTransform.position = ReachableMarkTransform.position - new Vector3(1000, 0, 0);
            }

            finishWorking(worker);
        }


        /// <summary>
        /// Red flash lasting about half a second: t runs from -1 to 1 at 4 per second, and the red
        /// share 0.3(1 - t²) peaks at 0.3 when t is 0 (0.225 at t = 0.5).
        /// </summary>
        IEnumerator<WaitForEndOfFrame> redness()
        {
            isRednesOn = true;
            float t = -1;
            Color normal_color = CommonIncludes.ConvertColor(128, 128, 128, 128);
            while (t <= 1.0f)
            {
            t += Time.deltaTime * 4.0f;
                float kr = (1 - t * t) * 0.3f;
                Color hit_color = Color.Lerp(normal_color, Color.red, kr);
                main_image.SetTempColor(hit_color);
                yield return null;
            }

            isRednesOn = false;
            main_image.ResetTempColor();
        }

        public void StartAlarm()
        {
            startColorEnum(whiten());

            StartCoroutine(mainImageJump());
        }

        /// <summary>
        /// Allows one tint coroutine at a time; starting another stops the previous one first.
        /// </summary>
        private void startColorEnum(IEnumerator<WaitForEndOfFrame> routine)
        {
            if (curentColorEnum != null)
            {
                StopCoroutine(curentColorEnum);
            }
            curentColorEnum = StartCoroutine(routine);
        }

        /// <summary>
        /// Three white pulses of about a third of a second each: t covers 2 units at 6 per second,
        /// and the white share peaks at 0.4.
        /// </summary>
        IEnumerator<WaitForEndOfFrame> whiten()
        {
            isWhitenOn = true;
            Color normal_color = CommonIncludes.ConvertColor(128, 128, 128, 128);

            int iter = 0;

            while(iter < 3)
            {
                float t = -1;
                while (t <= 1.0f)
                {
                    t += Time.deltaTime * 6;
                    float kw = (1 - t * t) * 0.4f;
                    Color hit_color = Color.Lerp(normal_color, Color.white, kw);
                    main_image.SetTempColor(hit_color);
                    yield return null;
                }
                iter++;
            }

            isWhitenOn = false;
            main_image.ResetTempColor();
        }

        /// <summary>
        /// Ends the current stage after a delay with no worker involved; the collider is off until
        /// then.
        /// </summary>
        public void GoToNextStageAfterTime(float time)
        {
            config.getCurrentStage().interaction.StartInteraction.Invoke(time);
            NextStage = config.current_stage + 1;
            StartCoroutine(endWorkAfterTime(null, time));
        }

        public void GoToNextStage()
        {
            NextStage = config.current_stage + 1;
            finishWorking(null);
        }

        /// <summary>
        /// Ends one piece of work and, once all of the stage's work is done, advances
        /// config.current_stage. Returns at once if the object has already finished.
        /// </summary>
        public void finishWorking(IUniversalWorker worker)
        {
            if (config.current_stage < 0)
            {
                return;
            }

            Stage stage = config.getCurrentStage();

            Debug.Log("Object \"" + name + "\" has fineshed stage \"" + stage.StageName + "\" №" + config.current_stage);

            if(current_workers > 0)
            {
                current_workers--;
            }

            // A non-parallel stage ends together: all its workers are stopped, and endWorkCount is
            // set so that the increment below reaches the worker count.
            if (!stage.isPapallelWorks)
            {
                for (int i = 0; i < stage.Workers.Length; i++)
                {
                    if (arrivedWorkers[i] != null)
                    {
                        arrivedWorkers[i].StopWorking(this);
                    }
                }
                endWorkCount = stage.Workers.Length;
            }
            else if(worker != null)
            {
                worker.StopWorking(this);
            }


            // On a parallel stage this counts finished workers. For example, with three workers
            // the first two calls return early with counts 1 and 2, and the third advances the
            // stage.
            endWorkCount++;

                
            // Each finished piece of work removes one marker.
            showMarker_V(false);
            current_work_time = 0.0f;

            if (uniCollider)
            {
                uniCollider.enabled = true;
            }

            stage.interaction.EndInteraction.Invoke();

            // Two-worker-type stages advance on their first completion.
            if(!stage.isTwoWorkerTypes && endWorkCount < stage.Workers.Length)
            {
                return;
            }

            // A NextStage past arr_stage.Length ends the object: it becomes -1, and the collider
            // stays off so it can no longer be clicked.
            if (NextStage > config.arr_stage.Length) // last stage
            {
                NextStage = -1; // set finish

                if (uniCollider)
                {
                    uniCollider.enabled = false;
                }
            }

            config.current_stage = NextStage;
            endWorkCount = 0;
            // A stage of 0 or -1 means the object is done, so its waypoint is no longer a danger
            // point for path search.
            if (NextStage <= 0) // if object is finished
            {
                setCurentDanger(false);
            }
            else
            {
                ReSetReachableMarkActiv();
            }

            // If the new stage completes instantly, these calls run finishWorking again, so
            // consecutive instant stages are passed in one call.
            startIfTimingWork();
            startIfOnlyClickWork();

            resetArrivedWorkers();

            CLevelController.Instance.changeStage(this);

            SetReachableMarkBright();
        }

        /// <summary>
        /// Handles a stage whose single worker is E_CLICK. Any other worker count, including zero,
        /// goes to preStartClickWork.
        /// </summary>
        private void startIfOnlyClickWork()
        {
            Stage stage = config.getCurrentStage();
            if(stage == null)
            {
                return;
            }

            if(stage.Workers.Length != 1)
            {
                preStartClickWork();
                return;
            }

            if (stage.Workers[0].workerType != E_PEOPLE_TYPE.E_CLICK)
            {
                return;
            }

            NextStage = config.current_stage + 1;
            if(ReachableMarkTransform)
            {
                // Shifts the reachable mark 1000 units along x; endWorkAfterTime shifts it back.
                ReachableMarkTransform.position += new Vector3(1000.0f, 0, 0);
            }

            // A non-negative WorkTime completes the stage at once. A negative one makes the
            // Clicker child a working worker until the stage is ended by another call.
            if (stage.WorkTime >= 0)
            {
                finishWorking(null);
            }
            else
            {
                Clicker clicker = GetComponentInChildren<Clicker>(true);
                startWorking(clicker);
            }
        }

        /// <summary>
        /// For stages that list a click worker among several: completes at once if WorkTime is
        /// non-negative, otherwise enlists the Clicker child as a worker.
        /// </summary>
        private void preStartClickWork()
        {
            Stage stage = config.getCurrentStage();
            bool has_click_worker = false;
            foreach(StageNeedWorker w in stage.Workers)
            {
                has_click_worker |= w.workerType == E_PEOPLE_TYPE.E_CLICK;
            }

            if(!has_click_worker)
            {
                return;
            }

            if (stage.WorkTime >= 0)
            {
                finishWorking(null);
            }
            else
            {

                Clicker clicker = GetComponentInChildren<Clicker>(true);
                startWorking(clicker);
                clicker.SetWorkAnimation(stage.WorkTime);
            }
        }

        /// <summary>
        /// A stage whose first worker is E_TIME runs by itself: it completes at once if WorkTime is
        /// zero or less, otherwise after WorkTime seconds.
        /// </summary>
        private void startIfTimingWork()
        {

            Stage stage = config.getCurrentStage();
            if(stage == null)
            {
                return;
            }

            if(stage.Workers.Length <= 0)
            {
                return;
            }

            if (stage.Workers[0].workerType != E_PEOPLE_TYPE.E_TIME)
            {
                return;
            }


            NextStage = config.current_stage + 1;
            if(ReachableMarkTransform)
                ReachableMarkTransform.position += new Vector3(1000.0f, 0, 0);

            if (stage.WorkTime <= 0)
            {
                finishWorking(null);
            }
            else
            {
                stage.interaction.StartInteraction.Invoke(stage.WorkTime);
                StartCoroutine(endWorkAfterTime(null, stage.WorkTime));
            }
        }

        private void resetArrivedWorkers()
        {
            for(int i = 0; i < arrivedWorkers.Length; i++)
            {
                arrivedWorkers[i] = null;
            }
        }

        /// <summary>
        /// Returns the occupied slot with the lowest index, or null if no worker has arrived.
        /// </summary>
        public IUniversalWorker getFirstWorker()
        {
            foreach(IUniversalWorker iw in arrivedWorkers)
            {
                if(iw != null)
                {
                    return iw;
                }
            }
            return null;
        }

        /// <summary>
        /// Changes the danger flag of the object's waypoint and tells the level controller about
        /// it.
        /// </summary>
        public void setCurentDanger(bool isDanger)
        {
            CWaypoins.Instance.getPoint(place_pos).setDanger(isDanger);
            CLevelController.Instance.ChangeDanger(place_pos);
        }

        public void SetReachableMarkActiv(bool isActiv)
        {
            IsReachable = isActiv;
            ReSetReachableMarkActiv();
        }

        /// <summary>
        /// The mark is shown only when all of these hold: the object was set reachable, the stage
        /// has no NeedShow requirement, current_stage is above 0 and no slot is requested.
        /// </summary>
        private void ReSetReachableMarkActiv()
        {
            if(!ReachableMarkTransform)
            {
                return;
            }
            bool activMark = IsReachable;

            Stage currentStage = config.getCurrentStage();
            if (currentStage != null)
            {
                activMark &= currentStage.Need.NeedShow == null;
            }

            activMark &= config.current_stage > 0;

            activMark &= current_V_marker_visible <= 0;

            ReachableMarkTransform.gameObject.SetActive(activMark);

            if(activMark)
            {
                SetReachableMarkBright();
            }
        }

        /// <summary>
        /// Child 0 is shown when the current stage's price cannot be paid, child 1 when it can.
        /// </summary>
        public void SetReachableMarkBright()
        {
            if (!ReachableMarkTransform)
            {
                return;
            }

            Stage currentStage = config.getCurrentStage();
            if(currentStage == null)
            {
                return;
            }

            bool isReachableMarkEnough = CLevelController.Instance.EnoughResources(currentStage.Need.Resources);
            ReachableMarkTransform.GetChild(0).gameObject.SetActive(!isReachableMarkEnough);
            ReachableMarkTransform.GetChild(1).gameObject.SetActive(isReachableMarkEnough);
        }

        public int getPlacePos()
        {
            return place_pos;
        }

        /// <summary>
        /// Refunds the current stage's price; resetObject calls it for cancelled work.
        /// </summary>
        void giveBackPrice()
        {
            CLevelController.Instance.AddResource(config.getCurrentStage().Need.Resources);
        }

        /// <summary>
        /// Passes the current stage's income through the level's income bonus before adding it at
        /// the object's position.
        /// </summary>
        public void AddAllIncom()
        {
            ResourceList incom = config.getCurrentStage().Incom.Resources;
            incom = CLevelController.Instance.UseAllIncomeResourcesBonus(incom);
            CLevelController.Instance.AddResource(incom, transform.position);
        }

        /// <summary>
        /// Also sets current_workers to zero, so resetObject relies on this call to clear the
        /// arrival count.
        /// </summary>
        public void resetSound()
        {
            current_workers = 0;

            if (stage_sound.isPlaying)
                stage_sound.Stop();
        }

        /// <summary>
        /// A negative time makes the sound run for float.MaxValue.
        /// </summary>
        public void StartSound(AudioClip clip, float time)
        {
            if (time < 0)
                CSoundManager.StartSound(this, stage_sound, clip, float.MaxValue);
            else
                CSoundManager.StartSound(this, stage_sound, clip, time);
        }

        /// <summary>
        /// Uses current_work_time, which finishWorking sets to zero; a negative value gives 10000
        /// instead.
        /// </summary>
        public void StartSound(AudioClip clip)
        {
            if (current_work_time >= 0)
                CSoundManager.StartSound(this, stage_sound, clip, current_work_time);
            else
                CSoundManager.StartSound(this, stage_sound, clip, 10000);
        }

        /// <summary>
        /// Only x and y are compared, because pos takes the z of the bounds centre. A disabled
        /// collider, as during work or after the last stage, counts as outside.
        /// </summary>
        public bool pointInObjectColliderZone(Vector3 pos)
        {
            Collider2D box = GetComponent<Collider2D>();
            if (!box)
                return false;
            if (!box.enabled)
                return false;

            Bounds bounds = box.bounds;
            pos.z = bounds.center.z;
            if (bounds.Contains(pos))
            {
                return true;
            }
            return false;
        }
    }
}
