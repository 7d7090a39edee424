/*
 * Shows the level's info bubble after each BubbleInfo's delay and plays click sounds. ShowBubble
 * and hideBubble share one coroutine handle, so only the latest request can finish. The bubble's
 * texts are built through TextReplaceController key lookups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// The level's info bubble (title, price, income and who does the work) and the click sounds.
    /// </summary>
    public class CBubble : MonoBehaviour
    {
        public GameObject bubble;
        public Text title;
        public Text need;
        public Text income;

        public AudioClip need_resources_clip;
        public AudioClip bad_click_clip;
        public AudioClip click_clip;

        private AudioSource audioSource;
        private Coroutine showing;

        void Awake()
        {
            // One AudioSource is added here for all three clips, so starting any sound replaces
            // the clip that is playing.
            audioSource = gameObject.AddComponent<AudioSource>();
            bubble.SetActive(false);
        }

        public void ShowBubble(BubbleInfo info)
        {
            if (showing != null)
            {
                // Cancels a pending show, so when the pointer moves between objects only the
                // latest BubbleInfo appears, after its own delay.
                StopCoroutine(showing);
            }
            // Hides the previous bubble while the new delay runs.
            bubble.SetActive(false);
            showing = StartCoroutine(showAfterDelay(info));
        }

        IEnumerator showAfterDelay(BubbleInfo info)
        {
            yield return new WaitForSeconds(info.deltaTime);

            title.text = TextReplaceController.getTextByKey(info.title);
            if (info.timesLeft > 0)
            {
                // For example, timesLeft 3 gives a title ending in " x3"; zero or less adds
                // nothing.
                title.text += " x" + info.timesLeft;
            }

            need.text = resourcesText(info.need, "-");
            if (info.need_show)
            {
                need.text += " " + TextReplaceController.getTextByKey(info.need_show.name);
            }
            // A worker type other than E_WORKER or E_HERO adds no name; this includes E_TIME, the
            // default of the short constructor.
            if (info.worker_type == E_PEOPLE_TYPE.E_WORKER || info.worker_type == E_PEOPLE_TYPE.E_HERO)
            {
                need.text += " " + TextReplaceController.getTextByKey(info.worker_type.ToString());
            }

            income.text = resourcesText(info.income, "+");
            if (info.afterCount > 0)
            {
                income.text += " (" + info.afterCount + ")";
            }

            bubble.transform.position = info.position;
            bubble.SetActive(true);
            // The handle is cleared once the bubble is shown, so a later hideBubble does not stop
            // a coroutine that has already finished.
            showing = null;
        }

        private string resourcesText(ResourceList resources, string sign)
        {
            string text = string.Empty;
            if (resources == null)
            {
                // A null list, as the short constructor leaves income, gives an empty line.
                return text;
            }
            foreach (KeyValuePair<Sprite, int> res in resources)
            {
                // Entries are space-separated, e.g. two resources with sign "-" give "-5 name -3
                // name", with each name looked up from the sprite's name.
                text += (text.Length > 0 ? " " : "") + sign + res.Value + " " + TextReplaceController.getTextByKey(res.Key.name);
            }
            return text;
        }

        public void hideBubble()
        {
            if (showing != null)
            {
                StopCoroutine(showing);
                showing = null;
            }
            bubble.SetActive(false);
            // Hiding also resets the cursor to normal, even if no bubble was showing.
            GameController.setCursor(CURSOR_TYPE.NORMAL_CURSOR);
        }

        public void NeedResourcesSound()
        {
            CSoundManager.StartSound(this, audioSource, need_resources_clip);
        }

        public void BadClickSound()
        {
            CSoundManager.StartSound(this, audioSource, bad_click_clip);
        }

        public void ClickSound()
        {
            CSoundManager.StartSound(this, audioSource, click_clip);
        }
    }
}
