using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    /// <summary>
    /// Runs the level: the resource stock, the level objects, income bonuses and pop-ups, and the
    /// reachable marks of the objects.
    /// </summary>
    public class CLevelController : MonoBehaviour
    {
        public static CLevelController Instance { get; private set; }

        public CBubble Bubble { get; private set; }

        public List<CUniversalObject> objects_list;

        public UnityEvent OnResourceCountChange = new UnityEvent();

        public CIncomeText incomeTextPrefab;
        public Transform incomeTextParent;

        /// <summary>
        /// Amount of one base resource given by AddRandomRes.
        /// </summary>
        public int random_res_count = 20;

        /// <summary>
        /// What the level's objects gave (read by the awards), counted once where it was earned:
        /// a worker's bag is counted at the object, not again at home. The start stock, refunds,
        /// skill gifts and upgrade income are not in it.
        /// </summary>
        public ResourceList all_level_resource { get; private set; }

        private ResourceList resources = new ResourceList();
        private ResourceList bonus_income = new ResourceList();
        private ResourceList bonus_income_percent = new ResourceList();

        void Awake()
        {
            Instance = this;
            Bubble = GetComponent<CBubble>();
            all_level_resource = new ResourceList();
            objects_list = new List<CUniversalObject>(FindObjectsOfType<CUniversalObject>());
        }

        void Start()
        {
            AddResource(CLevelConfig.Instance.start_resorce);

            foreach (CUniversalObject obj in objects_list)
            {
                obj.LevelStart();
            }
            updateReachableMarks();
        }

        public bool EnoughResources(ResourceList need)
        {
            if (need == null)
            {
                return true;
            }
            foreach (KeyValuePair<Sprite, int> res in need)
            {
                if (resources[res.Key] < res.Value)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes the price from the stock only when all of it is there.
        /// </summary>
        public bool EnoughAndConsiderPrice(ResourceList price)
        {
            if (!EnoughResources(price))
            {
                return false;
            }
            foreach (KeyValuePair<Sprite, int> res in price)
            {
                resources.AddResource(res.Key, -res.Value);
            }
            OnResourceCountChange.Invoke();
            return true;
        }

        /// <summary>
        /// Adds to the stock only: the bag carried home, refunds, bonuses, upgrades.
        /// </summary>
        public void AddResource(ResourceList res)
        {
            foreach (KeyValuePair<Sprite, int> r in res)
            {
                resources.AddResource(r.Key, r.Value);
            }
            OnResourceCountChange.Invoke();
        }

        /// <summary>
        /// Income given at an object: into the stock and the level's total, with a queued pop-up
        /// for each resource at pos.
        /// </summary>
        public void AddResource(ResourceList res, Vector3 pos)
        {
            AddResource(res);
            AddHidenResources(res);

            foreach (KeyValuePair<Sprite, int> r in res)
            {
                if (r.Value <= 0)
                {
                    continue;
                }
                CIncomeText text = Instantiate(incomeTextPrefab, incomeTextParent);
                text.gameObject.SetActive(false);
                StartCoroutine(text.show(r.Value, r.Key, pos, true));
            }
        }

        /// <summary>
        /// Counts earned income in the level's total without touching the stock; the stock gets
        /// it later from the worker's bag.
        /// </summary>
        public void AddHidenResources(ResourceList res)
        {
            foreach (KeyValuePair<Sprite, int> r in res)
            {
                all_level_resource.AddResource(r.Key, r.Value);
            }
        }

        public void AddRandomRes(Vector3 pos)
        {
            // The drink (index 1) is never given.
            int[] resourcesSet = { 0, 2, 3, 4 };
            ResourceList res = new ResourceList();
            res.AddResource(ResourceList.BaseResources[resourcesSet[Random.Range(0, resourcesSet.Length)]], random_res_count);
            AddResource(res, pos);
        }

        public void addBonusIncomeResource(Sprite res, int count)
        {
            bonus_income.AddResource(res, count);
        }

        public void addBonusIncomeResourcePercent(Sprite res, int percent)
        {
            bonus_income_percent.AddResource(res, percent);
        }

        /// <summary>
        /// A copy of the income with the bonuses of the resources it has: 10 with +20% and +5
        /// gives 17.
        /// </summary>
        public ResourceList UseAllIncomeResourcesBonus(ResourceList income)
        {
            ResourceList result = new ResourceList();
            foreach (KeyValuePair<Sprite, int> res in income)
            {
                result.AddResource(res.Key, res.Value + res.Value * bonus_income_percent[res.Key] / 100 + bonus_income[res.Key]);
            }
            return result;
        }

        public void changeStage(CUniversalObject obj)
        {
            updateReachableMarks();
        }

        public void ChangeDanger(int place_pos)
        {
            updateReachableMarks();
        }

        /// <summary>
        /// An object's mark shows when every worker its stage needs can walk to it.
        /// </summary>
        private void updateReachableMarks()
        {
            foreach (CUniversalObject obj in objects_list)
            {
                Stage stage = obj.config.getCurrentStage();
                bool reachable = stage != null;
                for (int i = 0; reachable && i < stage.Workers.Length; i++)
                {
                    reachable = CUnitController.Instance.HeroCanCame(stage.Workers[i].workerType, obj.place_pos);
                }
                obj.SetReachableMarkActiv(reachable);
            }
        }

        public CUniversalObject getObjectByPlacePos(int place_pos)
        {
            foreach (CUniversalObject obj in objects_list)
            {
                if (obj.place_pos == place_pos)
                {
                    return obj;
                }
            }
            return null;
        }

        public bool isUIPanelVisible()
        {
            CDialog dialog = FindObjectOfType<CDialog>();
            return Panel.CurentPanel != null || (dialog != null && dialog.DialogPanel.activeSelf);
        }
    }
}
