using UnityEngine;

namespace game
{
    /// <summary>
    /// A level's diary page: the hero's photo and the text-table keys of its text and name.
    /// </summary>
    public class DiaryPage
    {
        public Sprite Photo;
        public string MainText;
        public string Name;
    }
}
