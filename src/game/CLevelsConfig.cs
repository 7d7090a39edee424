/*
 * Holds gold-time tables for each level group and difficulty, plus the hero sprites used for diary
 * pages, in one object that survives scene loads. Awake keeps the first instance, destroys later
 * copies, and then fills the normal and hard main-level tables in code, replacing whatever the
 * inspector held; the extra and collector tables come only from the inspector. getGoldTime picks a
 * table from the level number and difficulty and indexes it by the level number modulo 100,
 * returning 0 when the index is past the end.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game
{
    public class CLevelsConfig : MonoBehaviour
    {
        public static CLevelsConfig Instance;
        public List<float> LevelsGoldTime;
        public List<float> ExtraLevelsGoldTime;
        public List<float> CollectorGoldTime;

        public List<float> HardLevelsGoldTime;
        public List<float> HardExtraLevelsGoldTime;
        public List<float> HardCollectorGoldTime;

		public List<Sprite> HeroSprites;

        void Awake()
        {
		   // A second copy destroys its whole GameObject and leaves the first Instance in place.
		   if (Instance != null && Instance != this)
           {
               Destroy(this.gameObject);
               return;
           }

           Instance = this;
           DontDestroyOnLoad(this.gameObject);
           // Runs only for the surviving instance, after Instance is set.
           addAll();
        }
        private void addAll()
        {
            // Index 0 holds 0, and each later index is the level number it serves, since
            // getGoldTime indexes by level % 100. The 51 entries cover levels 1 to 50; higher main
            // levels get 0 from getElementByIndex.
            LevelsGoldTime.Clear();
            LevelsGoldTime.Add(0.0f);
            LevelsGoldTime.Add(240.0f);
            LevelsGoldTime.Add(240.0f);
            LevelsGoldTime.Add(220.0f);
            LevelsGoldTime.Add(250.0f);
            LevelsGoldTime.Add(260.0f);
            LevelsGoldTime.Add(230.0f);
            LevelsGoldTime.Add(300.0f);
            LevelsGoldTime.Add(360.0f);
            LevelsGoldTime.Add(280.0f);
            LevelsGoldTime.Add(340.0f);
            LevelsGoldTime.Add(290.0f);
            LevelsGoldTime.Add(340.0f);
            LevelsGoldTime.Add(310.0f);
            LevelsGoldTime.Add(350.0f);
            LevelsGoldTime.Add(400.0f);
            LevelsGoldTime.Add(440.0f);
            LevelsGoldTime.Add(400.0f);
            LevelsGoldTime.Add(340.0f);
            LevelsGoldTime.Add(360.0f);
            LevelsGoldTime.Add(380.0f);
            LevelsGoldTime.Add(520.0f);
            LevelsGoldTime.Add(380.0f);
            LevelsGoldTime.Add(500.0f);
            LevelsGoldTime.Add(550.0f);
            LevelsGoldTime.Add(370.0f);
            LevelsGoldTime.Add(360.0f);
            LevelsGoldTime.Add(400.0f);
            LevelsGoldTime.Add(410.0f);
            LevelsGoldTime.Add(430.0f);
            LevelsGoldTime.Add(410.0f);
            LevelsGoldTime.Add(410.0f);
            LevelsGoldTime.Add(440.0f);
            LevelsGoldTime.Add(390.0f);
            LevelsGoldTime.Add(400.0f);
            LevelsGoldTime.Add(310.0f);
            LevelsGoldTime.Add(340.0f);
            LevelsGoldTime.Add(370.0f);
            LevelsGoldTime.Add(370.0f);
            LevelsGoldTime.Add(370.0f);
            LevelsGoldTime.Add(390.0f);
            LevelsGoldTime.Add(390.0f);
            LevelsGoldTime.Add(410.0f);
            LevelsGoldTime.Add(520.0f);
            LevelsGoldTime.Add(450.0f);
            LevelsGoldTime.Add(450.0f);
            LevelsGoldTime.Add(180.0f);
            LevelsGoldTime.Add(180.0f);
            LevelsGoldTime.Add(180.0f);
            LevelsGoldTime.Add(180.0f);
            LevelsGoldTime.Add(180.0f);

            // Same layout for HARD difficulty: 0 at index 0, then levels 1 to 50.
            HardLevelsGoldTime.Clear();
            HardLevelsGoldTime.Add(0.0f);
            HardLevelsGoldTime.Add(200.0f);
            HardLevelsGoldTime.Add(200.0f);
            HardLevelsGoldTime.Add(180.0f);
            HardLevelsGoldTime.Add(220.0f);
            HardLevelsGoldTime.Add(220.0f);
            HardLevelsGoldTime.Add(190.0f);
            HardLevelsGoldTime.Add(260.0f);
            HardLevelsGoldTime.Add(320.0f);
            HardLevelsGoldTime.Add(240.0f);
            HardLevelsGoldTime.Add(310.0f);
            HardLevelsGoldTime.Add(260.0f);
            HardLevelsGoldTime.Add(300.0f);
            HardLevelsGoldTime.Add(270.0f);
            HardLevelsGoldTime.Add(310.0f);
            HardLevelsGoldTime.Add(360.0f);
            HardLevelsGoldTime.Add(400.0f);
            HardLevelsGoldTime.Add(360.0f);
            HardLevelsGoldTime.Add(300.0f);
            HardLevelsGoldTime.Add(330.0f);
            HardLevelsGoldTime.Add(340.0f);
            HardLevelsGoldTime.Add(480.0f);
            HardLevelsGoldTime.Add(340.0f);
            HardLevelsGoldTime.Add(460.0f);
            HardLevelsGoldTime.Add(510.0f);
            HardLevelsGoldTime.Add(340.0f);
            HardLevelsGoldTime.Add(320.0f);
            HardLevelsGoldTime.Add(360.0f);
            HardLevelsGoldTime.Add(370.0f);
            HardLevelsGoldTime.Add(390.0f);
            HardLevelsGoldTime.Add(370.0f);
            HardLevelsGoldTime.Add(370.0f);
            HardLevelsGoldTime.Add(400.0f);
            HardLevelsGoldTime.Add(350.0f);
            HardLevelsGoldTime.Add(360.0f);
            HardLevelsGoldTime.Add(270.0f);
            HardLevelsGoldTime.Add(300.0f);
            HardLevelsGoldTime.Add(330.0f);
            HardLevelsGoldTime.Add(330.0f);
            HardLevelsGoldTime.Add(330.0f);
            HardLevelsGoldTime.Add(350.0f);
            HardLevelsGoldTime.Add(350.0f);
            HardLevelsGoldTime.Add(370.0f);
            HardLevelsGoldTime.Add(480.0f);
            HardLevelsGoldTime.Add(410.0f);
            HardLevelsGoldTime.Add(410.0f);
            HardLevelsGoldTime.Add(180.0f);
            HardLevelsGoldTime.Add(180.0f);
            HardLevelsGoldTime.Add(180.0f);
            HardLevelsGoldTime.Add(180.0f);
            HardLevelsGoldTime.Add(180.0f);
        }

        public float getGoldTime(int level,DIFFICULTY_NAMES difficulty)
        {
            // Levels are grouped by range: below 100 is main, 100 to 999 is extra, and 1000 and up
            // is collector; only the last two digits index the table. Example: 1001 on a non-HARD
            // difficulty reads CollectorGoldTime[1], and 105 on HARD reads
            // HardExtraLevelsGoldTime[5].
            int lvl = level % 100;


            // Every difficulty other than HARD uses the normal tables.
            if (difficulty != DIFFICULTY_NAMES.HARD)
            {
                if (level < 100)
                    return getElementByIndex(LevelsGoldTime,lvl);

                if (level < 1000)
                    return getElementByIndex(ExtraLevelsGoldTime,lvl);
                
                return getElementByIndex(CollectorGoldTime,lvl);
            }

            if (level < 100)                 
                return getElementByIndex(HardLevelsGoldTime,lvl);
            
            if (level < 1000)                 
                return getElementByIndex(HardExtraLevelsGoldTime,lvl);
           
            return getElementByIndex(HardCollectorGoldTime,lvl);
        }

        internal DiaryPage getDiaryPage(int current_level_number)
        {
            DiaryPage page = new DiaryPage();
            
            // Levels beyond the sprite list get an empty page. The level number is used directly
            // as the index, without the modulo used for gold times.
            if (current_level_number >= HeroSprites.Count)
                return page;
            
            page.Photo = HeroSprites[current_level_number];
            
            // Text keys come from the sprite's name: a sprite named hero3 gives hero3_text and
            // hero3_name.
            page.MainText = page.Photo.name + "_text";
            page.Name = page.Photo.name + "_name";

            return page;
        }

        private float getElementByIndex(List<float> list, int i)
        {
            // Missing entries read as 0 instead of throwing.
            if (i >= list.Count)
                return 0;

            return list[i];
        }
    }
}
