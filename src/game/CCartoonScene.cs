/*
 * Plays a slideshow of child objects, one per string, each shown with its translated caption,
 * advancing on a timer or a mouse release. After the last slide it hands over to NextCartoon or
 * loads the scene stored under AfterCartooneScene. Slide i is child i, so there must be at least
 * as many children as strings.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CommonIncludes_decorator;

namespace game
{
	public class CCartoonScene : MonoBehaviour 
	{
		string next_scene;
		public List<string> strings;
		public List<bool> isSoftMusic=new List<bool>();

        public CCartoonScene NextCartoon;
		List<GameObject> scenes = new List<GameObject>();
		Text outText;
		int current_string;
		public float single_string_time = 10;
		float timer;
		bool isNextSceneActive;
		int lastChangeFrame = -1;

		// Use this for initialization
		void Start () 
		{
			next_scene = CProfileManager.GetString ("AfterCartooneScene", string.Empty);
            // Names longer than 10 characters carry a level name after their first 10; with 0
            // medals for that level the cartoon closes and the main menu loads, while level 1
            // always plays.
            if (gameObject.name.Length>10)
            {
                string levelName = gameObject.name.Remove(0, 10);
                int medals = CProfileManager.getProperty("level" + levelName + "_medal");
                if (levelName == "1") medals = -1;
                if (medals==0)
                {
                    gameObject.SetActive(false);
                    CSceneManager.Instance.moveToScene("MainMenuScene");
                    return;
                }
            }
			FindObjectOfType<Button>().onClick.AddListener(delegate {nextScene();});
			translateStrings();
			outText = gameObject.GetComponentInParent<Canvas>().gameObject.getChildGameObject("Text").GetComponent<Text>();

			for(int i = 0;i<strings.Count;i++)
			{
				scenes.Add(transform.GetChild(i).gameObject);
				scenes[i].SetActive(false);
			}

			if(strings.Count<=0)
				return;
			current_string = 0;
			outText.text = strings[current_string];
			scenes[current_string].SetActive(true);
			timer = 0;
		        Debug.Log("Start music");
                if (isSoftMusic.Count > 0)
                    CSoundManager.startCartuneSoftPlay(isSoftMusic[0]);
		}

		void translateStrings()
		{
			for(int i = 0;i<strings.Count;i++)
			{
				strings[i] = TextReplaceController.getTextByKey(strings[i]);
			}	
		}

		// Update is called once per frame
		void Update () 
		{
			timer+=Time.deltaTime;
			// Advances after single_string_time seconds or on any mouse release; nextScene resets
			// the timer.
			if(timer>=single_string_time||Input.GetMouseButtonUp(0)) 
				nextScene();
		}

		public void showNextScene()
		{
			outText.text=string.Empty;
			if (!gameObject.activeSelf)
				return;
			// isNextSceneActive lets the hand-over happen only once.
			if(isNextSceneActive) return;
			isNextSceneActive = true;

			if (NextCartoon) 
			{
				showNextCartoon();
				return;
			}
			CSceneManager.Instance.moveToScene(next_scene);
		}

		void showNextCartoon()
		{
			if (!NextCartoon) return;
			NextCartoon.gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		public void nextScene()
		{
			// A click on the button also releases the mouse: the slide changes once a frame.
			if (lastChangeFrame == Time.frameCount) return;
			lastChangeFrame = Time.frameCount;
			// Applies the soft-music flag of the slide being left, true when isSoftMusic is
			// shorter than strings.
			bool isSoft=true;
			if (current_string < isSoftMusic.Count)
				isSoft = isSoftMusic[current_string];
			CSoundManager.setCartuneSoftPlay(isSoft);
			current_string++;

			if (current_string >= strings.Count)
			{
				showNextScene();
				return;
			}

			scenes[current_string].SetActive(true);
			outText.text = strings[current_string];
			timer = 0;
		}

        
	}
}
