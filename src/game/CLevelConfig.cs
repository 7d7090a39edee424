/*
 * Per-level settings placed in a scene: upgrade limits, worker count, starting resources,
 * objectives, skills, music, dialog and end-of-level hooks, exposed through the Instance set in
 * Awake. Gold time and the diary page are not stored here. The static properties look them up in
 * the persistent CLevelsConfig by the current level number, and by difficulty for gold time, with
 * fixed fallbacks when that object is missing. GetUprgadeCountByType and SetUprgadeCountByType map
 * an upgrade type to its count field.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
namespace game
{
    public class CLevelConfig : MonoBehaviour
    {
        public static CLevelConfig Instance { get; private set; }
        public static float Gold_time
        {
            get
            {
                // Falls back to 550 when no CLevelsConfig instance exists.
                if (!CLevelsConfig.Instance)
                    return 550.0f;
                
                var diff_mode = CProfileManager.CurrentProfileDifficulty;

                return CLevelsConfig.Instance.getGoldTime(GameController.Current_level_number,diff_mode);
               
            }
        }
        public static DiaryPage diaryPage
        {
            get
            {
                // Without a CLevelsConfig, an empty DiaryPage is returned.
                if (!CLevelsConfig.Instance)
                    return new DiaryPage();

				return CLevelsConfig.Instance.getDiaryPage(GameController.Current_level_number);
            }
        }
        public int GetUprgadeCountByType(E_UPGRADE_TYPE type)
        {
            switch (type)
            {
                case E_UPGRADE_TYPE.E_FOOD_UPGRADE: return food_upgrade_count;
                case E_UPGRADE_TYPE.E_MATER_UPGRADE: return mater_upgrade_count;
                case E_UPGRADE_TYPE.E_PUMP_UPGRADE: return pump_upgrade_count;
                case E_UPGRADE_TYPE.E_GOLD_UPGRADE: return gold_upgrade_count;
                case E_UPGRADE_TYPE.E_COLA_UPGRADE: return cola_upgrade_count;
                case E_UPGRADE_TYPE.E_TOOLS_UPGRADE: return tools_upgrade_count;
                case E_UPGRADE_TYPE.E_STORAGE_UPGRADE: return storage_upgrade_count;
                // The worker upgrade count is derived from max_worker_count: with 2 workers
                // allowed, one upgrade is available.
                case E_UPGRADE_TYPE.E_WORKER_UPGRADE: return max_worker_count-1;
                default: return 0;
            }
        }
        public void SetUprgadeCountByType(E_UPGRADE_TYPE type,int value)
        {
            switch (type)
            {
                case E_UPGRADE_TYPE.E_FOOD_UPGRADE:     food_upgrade_count = value; break;
                case E_UPGRADE_TYPE.E_MATER_UPGRADE:    mater_upgrade_count = value; break;
                case E_UPGRADE_TYPE.E_PUMP_UPGRADE:     pump_upgrade_count = value; break;
                case E_UPGRADE_TYPE.E_GOLD_UPGRADE:     gold_upgrade_count = value; break;
                case E_UPGRADE_TYPE.E_COLA_UPGRADE:     cola_upgrade_count = value; break;
                case E_UPGRADE_TYPE.E_TOOLS_UPGRADE:    tools_upgrade_count = value; break;
                case E_UPGRADE_TYPE.E_STORAGE_UPGRADE:  storage_upgrade_count = value; break;
                // Worker upgrades have no field here, so they fall to default and the value is
                // ignored.
                default: break;
            }
        }

        [Header("Upgrade")]
        public int food_upgrade_count;
        public int mater_upgrade_count;
        public int pump_upgrade_count;
        public int gold_upgrade_count;
        public int cola_upgrade_count;
        public int tools_upgrade_count;
        public int storage_upgrade_count;

        [Header("Level Timing")]
        private float gold_time = 180.0f;

        [Header("Worker count")]
        public int max_worker_count=2;

        [Header("Resource")]
        public ResourceList start_resorce;


        [Header("Objectives")]
        public List<CObective> objectives;

        [HideInInspector]
        public List<CCraftConfig> craft_objects;


        [Header("Skills")]
        public List<Skill> skills;

        [System.Serializable]
        public class Skill
        {
            public E_SKILL_TYPE skill;
            public int need_colla=40;
            
            public Skill() { }
            public Skill(E_SKILL_TYPE _skill, int _need_colla)
            {
                skill = _skill;
                need_colla = _need_colla;
            }
        }

        [Header("MUSIC")]
        public LEVEL_MUSIC_TYPE music;

        [Header("Dialog")]
        public Sprite[] DialogSprites;
        public Sprite[] DialogImage;
        public string dialog_key;


        [Header("End Level")]
        public UnityEvent EndLevelEvent;


        [Header("CARTOON")]
        public string next_cartoon = string.Empty;

        public bool dialog_left_first = true;



        void Awake()
        {
            // Instance points at the most recently awakened config.
            Instance = this;
        }


    }
}
