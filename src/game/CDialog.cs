/*
 * Runs a two-portrait dialogue. MainStart checks its input, sets the portraits and shows the first
 * line; showNextString then reads numbered text keys from TextReplaceController until one is
 * missing, which calls hidePanel. Each line switches side, clones a text bubble (and optionally an
 * item picture bubble) next to its template, enlarges the speaker and greys the listener. Game
 * time stays frozen while the panel is open, so the bubble coroutines wait in real time. Next
 * moves to the following line; Update calls it on a key press once a bubble has finished its
 * typing dots.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

namespace game{
	public class CDialog:MonoBehaviour{
		public GameObject DialogPanel;
		public Image PersLeft;
		public Image PersRight;

		public GameObject BubbleLeft;		//Префаб левого пузыря для текста
		public GameObject ImageBubbleLeft;	//Префаб левого пузыря для картинки
		public GameObject BubbleRight;
		public GameObject ImageBubbleRight;

		public Text PersRightName;
		public Text PersLeftName;
		public Font Regular;
		public Font Bold;

		private Sprite[] persSprites;
		private string strings_key;				//Текст реплики берется из LocalSet по ключу = strings_key + (номер_реплики)
		private int current_string = 0;			//номер текущей реплики для отображения
		private Text text_left;
		private Text text_right;
		/// <summary>
		/// Flipped at the start of every line. After the flip, true sends the line to the right
		/// side and false to the left, so when MainStart gets true the first line goes to the left.
		/// </summary>
		private bool isLeftActiv = true;
		private bool notAllText = false; 		//Длина текста > maxLength и он будет разделен		
		private string textPart;				//Остаток текста разделенного на maxLength и '!', '.', '?', ';', ',', ' '
		public int maxLength = 150;				//Максимальная длина текста в bubble без зажатия кнопки
		private AudioSource audioSource;		//Источник звука для диалогового окна
		public AudioClip WriteClip;				//Звук записи/печатания
		private Sprite[] itemSprites;			//Спрайты для отображения на диалоговых баблах
		private bool isClicked = false;


		private void Awake(){
			
		}

		//Запускает диалоговый бабл
		public void 
		MainStart (Sprite[] _persSprites, Sprite[] _itemSprites, string _strings_key, bool _isLeftActiv){
			if (!audioSource) audioSource = gameObject.AddComponent<AudioSource>();
			persSprites = _persSprites;
			if (persSprites == null)
				persSprites = new Sprite[0];
			itemSprites = _itemSprites;
			if (itemSprites == null)
				itemSprites = new Sprite[0];
			strings_key = _strings_key;
			if (strings_key == null)
				strings_key = string.Empty;
			isLeftActiv = _isLeftActiv;

			if (TextReplaceController.isInstance == false || strings_key == string.Empty || persSprites.Length <= 0) {
				hidePanel ();
				return;
			}
			
			DialogPanel.SetActive (true);
			current_string = 0;
			// With a single portrait this forces true, so the left image takes index 0 and index 1
			// is never read.
			isLeftActiv |= persSprites.Length <= 1;
			PersLeft.sprite = persSprites[isLeftActiv? 0: 1];

			//2 Персонажа
			bool is_pers_right_active = persSprites.Length > 1;
			PersRight.gameObject.SetActive(is_pers_right_active);
			if (is_pers_right_active){
				PersRight.sprite = persSprites[isLeftActiv? 1: 0];
				PersRightName.text = getNameByKey (PersRight.sprite.name);
			}
			PersRight.gameObject.SetActive   (persSprites.Length > 1);
			PersRightName .gameObject.SetActive(persSprites.Length > 1);
			
			//Фон от правого персонажа
			CommonIncludes.getChildGameObject (DialogPanel, "bg_right").SetActive (persSprites.Length > 1);

			//Текст внутри бабла
			text_left = BubbleLeft.GetComponentInChildren<Text>();
			text_right = BubbleRight.GetComponentInChildren<Text>();

			showNextString();
		}

		private string getNameByKey(string _name){
			string name_end = "_name";
			Debug.Log (_name + name_end);
			string name = TextReplaceController.getTextByKey (_name + name_end);
			if (name != _name + name_end)
				return name;
			// Fallback for expression variants: "hero_sad" retries as "hero_name". A name with no
			// underscore has no variant, and its key is returned untranslated.
			if (_name.LastIndexOf ('_') < 0)
				return name;
			_name = _name.Substring (0, _name.LastIndexOf ('_'));
			Debug.Log (_name + name_end);
			return TextReplaceController.getTextByKey (_name + name_end);
		}

		void Update(){
			// anyKeyDown fires once per press, and isClicked keeps presses made during the dots
			// animation from skipping a line.
			if (Input.anyKeyDown && isClicked) {
				Next ();
			}
		}

		//Нажатие на кнопку диалога влево/вправо
		public void Next(){
			if(!DialogPanel.activeSelf){
				return;
			}

			if (notAllText) {
				showNextStringPart();
				return;
			}else
				showNextString();
		}

		//Отображение следующего бабла с репликой
		private void 
		showNextString(){
			CSoundManager.StartSound (this, audioSource, WriteClip);

			isLeftActiv = !isLeftActiv;
			current_string++;
			// Keys are the prefix plus a 1-based counter; for example, prefix "intro" gives
			// "intro1", then "intro2". A lookup that returns the key itself counts as missing and
			// ends the dialogue.
			string str = strings_key + current_string;
			string text = str;
			if (TextReplaceController.isInstance)	//Поиск реплики по ключу
				text = TextReplaceController.getTextByKey(str);

			if (text == str) //Если строка не найдена
			{
				hidePanel ();
				return;
			}

			// Time stays frozen until hidePanel sets timeScale back to 1, which is why the bubble
			// coroutines use real-time waits.
			Time.timeScale = 0;
			GameObject imgBubble = isLeftActiv ? ImageBubbleRight : ImageBubbleLeft;
			if (current_string <= itemSprites.Length && itemSprites[current_string - 1] != null)
				StartCoroutine (instanceImageBubble (imgBubble, itemSprites [current_string - 1]));
			
			//Смена выражения лица и имени персонажа
			if (current_string <= persSprites.Length) {
				Image persImg = isLeftActiv ? PersRight : PersLeft;
				persImg.sprite = persSprites [current_string - 1];
				Text persName = isLeftActiv ? PersRightName : PersLeftName;
				persName.text = getNameByKey (persImg.sprite.name);
			}

			// A "-" line shows no text bubble. Its portrait, name and item picture are still
			// applied, then the next line runs at once and flips the side again.
			if (text == "-") {
				showNextString ();
				return;
			}

			GameObject txtBubble = isLeftActiv ? BubbleRight : BubbleLeft;
			string name = (isLeftActiv ? PersRightName : PersLeftName).text;
			StartCoroutine (instanceTextBubble (txtBubble, text, name, 0));

			Vector3 scale = PersRight.transform.localScale;
			// Dividing by scale.y resets the height to 1 before multiplying, so the 1.05
			// enlargement of the side that just got the bubble does not build up over lines.
			PersRight.transform.localScale = scale/scale.y * (!isLeftActiv ? 1f : 1.05f);
			
			scale = PersLeft.transform.localScale;
			PersLeft.transform.localScale = scale/scale.y * (isLeftActiv ? 1f : 1.05f);

			//Анимация персонажа - затемнение
			PersRight.color = !isLeftActiv ? new Color (0.8f, 0.8f, 0.8f) : Color.white;
			PersLeft.color = isLeftActiv ? new Color (0.8f, 0.8f, 0.8f) : Color.white;
		}

		private IEnumerator
		instanceTextBubble(GameObject textBubblePrefab, string text, string name, int time){
			isClicked = false;
			GameObject bubble = Instantiate(textBubblePrefab, DialogPanel.transform);
			bubble.SetActive(true);

			// The template needs at least three Text components in hierarchy order: body, name and
			// timer.
			Text[] Texts =  bubble.GetComponentsInChildren<Text>();
			Text lastText = Texts [0];
			Texts [1].text = name;//Текст имени персонажа
			Texts [2].text = (time%60).ToString() + ":" + (time/60).ToString();	//Текст таймера
			if (time <= 0)
				Texts [2].enabled = false;	//Таймер не используется

			// Moved next to its template so that hidePanel, which clears the template's parent,
			// destroys it.
			bubble.transform.SetParent (textBubblePrefab.transform.parent);

			float allTime = 0.5f;
			int count = 6;
			// Six steps of 0.5/6 ≈ 0.083 s show ".", "..", "..." twice before the real text
			// appears.
			for(int i = 0; i < count; i++){
				lastText.text = new string ('.', i % 3 + 1);
				yield return new WaitForSecondsRealtime (allTime / count);
			}
			lastText.text = text;
			
			isClicked = true;
			// Once a key is held, the bubble dims to 0.8 alpha and switches to the Regular font,
			// which marks it as read.
			while(!Input.anyKey)
				yield return null;
			bubble.GetComponent<Image> ().color = new Color (1, 1, 1, 0.8f);

			if(lastText)
				lastText.font = Regular;
		}
		
		private IEnumerator
		instanceImageBubble(GameObject imageBubblePrefab, Sprite sprite){
			GameObject bubble = Instantiate(imageBubblePrefab, DialogPanel.transform);
			bubble.SetActive(true);

			Image[] Images =  bubble.GetComponentsInChildren<Image>();
			Image img = Images [1];
			img.sprite = sprite;

			bubble.transform.SetParent (imageBubblePrefab.transform.parent);
			// Kept hidden for 0.5 s, the same time as the typing dots, so the picture and the text
			// appear together.
			bubble.SetActive(false);

			yield return new WaitForSecondsRealtime (0.5f);

			bubble.SetActive(true);

			while(!Input.anyKey)
				yield return null;
			bubble.GetComponent<Image> ().color = new Color (1, 1, 1, 0.8f);
		}

		#region TEXT_CUTING
		/// <summary> 
		/// Обрезает текст, если он слишком длинный
		/// </summary>
		/// <returns>Возвращает обрезанный текст</returns>
		private string
		TextCuter(string text){
			// A text longer than maxLength is cut at the last '.', '!', '?' or ';' at or before
			// index maxLength. If there is none, it is cut at the last ','. Failing that, it is
			// cut at the last space, and "..." replaces the space. The remainder goes to textPart.
			// For example, with maxLength 150 and a '.' at 120, the method returns characters
			// 0–119 plus "." and keeps the text from index 121.
			notAllText = text.Length > maxLength;
			if(!notAllText)
				return text;
			
			string separator;
			int last_index = text.LastIndexOfAny (new char[]{ '.', '!', '?', ';' }, maxLength);
			if(last_index < 0){
				last_index = text.LastIndexOf (',', maxLength);
				if (last_index < 0) {
					separator = "...";
					last_index = text.LastIndexOf (' ', maxLength);
				}else
					separator = ",";
			}else
				separator = text [last_index].ToString ();
			
			textPart = text.Remove (0, last_index + 1);
			return text.Substring (0, last_index) + separator; 
		}

		/// <summary>
		/// Отображает следующую часть реплики, если до этого реплика была разделена
		/// </summary>
		private void
		showNextStringPart(){
			string text = TextCuter(textPart);
			text_left.text = text;
			text_right.text = text;
		}
		#endregion

		/// <summary>
		/// Скрывает диалоговое окно, уничтожая все созданные для него обьекты
		/// </summary>
		public void 
		hidePanel(){
			StopAllCoroutines ();
			
			Time.timeScale = 1;

			DialogPanel.SetActive(false);
			Transform trs = BubbleLeft.transform.parent;
			// Only active children are destroyed, so the bubble templates must stay inactive to be
			// kept.
			for(int i = trs.childCount - 1; i >= 0; i--){
				GameObject obj = trs.GetChild (i).gameObject;
				if (!obj.activeSelf)
					continue;
				Destroy (obj);
			}
		}
		//Отображение бабла по времени
		private IEnumerator 
		showBubble(float _timer, Image _bubble) {
			// Grows the bubble from zero to full size over _timer seconds of scaled time; with
			// _timer 0.5, it is half size after 0.25 s.
			float elapsed_time = 0.0f;
			while(elapsed_time < _timer) {
				elapsed_time += Time.deltaTime;
				float t = elapsed_time / _timer;
				_bubble.rectTransform.localScale = Vector3.Lerp(new Vector3(0.0f, 0.0f, 1.0f),new Vector3(1.0f, 1.0f, 1.0f), t);
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
