using UnityEngine;
using System.Collections.Generic;
using game;

namespace game
{
	/// <summary>
	/// Класс контролирующий все подсчет общего колличества ресурсов для получения наград
	/// </summary>
	public class CInGameAwards : MonoBehaviour {
		public static CInGameAwards Instance{get; private set;}

		/// <summary>
		/// Счетчик колличества наград
		/// </summary>
		private Dictionary<string, int> level_awards;

		//Ключи ресурсов для получения картинок медалей
		public List<string> award_medal_image;

		private void OnEnable(){
			Instance = this;

			award_medal_image = new List<string>();
			level_awards = new Dictionary<string, int>();
			// Only keys added here are counted by addProgress; unknown names are silently ignored.
			level_awards.Add ("ach_stars", 0);			//Награда за 3/3 за уровень с 4мя звездами
			level_awards.Add ("ach_loupe",0);			//Награда за прохождение уровня с 4мя звездами
			level_awards.Add ("ach_gun", 0);			//Награда за прохождение уровня хотябы с 1 звездой
			level_awards.Add ("ach_worker", 0);			//Награда за получение ресурсов EarthModify
			level_awards.Add ("ach_tower", 0);			//Награда за получение ресурсов SkyModify
			level_awards.Add ("ach_buildings", 0);		//Награда за получение ресурсов StoneModify
			level_awards.Add ("ach_gangster", 0);		//Награда за получение ресурсов DestroyMonster
			level_awards.Add ("ach_bonus", 0);			//Награда за получение ресурсов FireModify
			level_awards.Add ("ach_trap", 0);			//Награда за получение ресурсов WaterModify

			level_awards.Add ("ach_stump", 0);	//Алмазы
			level_awards.Add ("ach_extra_stars", 0);	//Говорящее зеркальце
		}
		
		/// <summary>
		/// Метод вызывается при завершении уровня для записи всех результатов прохождения уровня
		/// </summary>
		public void
		saveResults(){
			if(! CProfileManager.isExist())		//Если профиля не существует
				return;

			Debug.Log ("1");
			ResourceList all_resource = new ResourceList ();
			if (CLevelController.Instance) {
				all_resource = CLevelController.Instance.all_level_resource;	//Берет все результаты приобретенных ресурсов
			}
			Debug.Log ("2");
			//Запись результатов приобретенных ресурсов
			foreach(var res in all_resource){	//Записывает результаты приобретенных ресурсов
				addProgress(res.Key.name, res.Value);
			}
			Debug.Log ("3");
			//Записывает результат базовых ресурсов
			for(int i = 0; i < ResourceList.BaseResources.Length; i++){	
				Sprite resource = ResourceList.BaseResources[i];
				if (resource == null)
					continue;
				// Dictionary.Add throws if this key already exists, so a base resource named like
				// a key above cannot be used, and saveResults can run only once per OnEnable.
				level_awards.Add ("ach_" + resource.name, all_resource[resource]);
			}
			Debug.Log ("4");
			//Запись результата специальных наград
			addExtraAwardProgress();
			
			int level_number = GameController.Current_level_number;
			Debug.Log ("5");
			if (CLevelTiming.Instance) {
				Debug.Log ("6.1");
				// ach_stars is granted only if the saved best medal for the level is below 3, so a
				// repeat win does not count twice.
				if(CLevelTiming.Instance.medal == 3 && CProfileManager.getProperty("level" + level_number + "_medal") < 3)	//Если ачивка не приобретена
					addProgress ("ach_stars", 1);
			}else {
				Debug.Log ("6.2");
				if ( FindObjectOfType<MiniGame.StarScore> ().getCurentResult () == 2 && 
					CProfileManager.getProperty ("level" + level_number + "_medal") < 3) {			//Если ачивка не приобретена
					addProgress ("ach_stars", 1);
				}
				if ( CProfileManager.getProperty ("level" + level_number + "_medal") <= 0) {//1 звезда
					addProgress ("ach_gun", 1);
				}
			}
			Debug.Log ("7");
			//Сложение с предыдущими результатами
			foreach(var res in level_awards){	
				// Awards are added to the stored totals, so each level's result accumulates across
				// plays.
				CProfileManager.setProperty(res.Key, CProfileManager.getProperty(res.Key) + res.Value);
			}
			Debug.Log ("8");
			//Сохранение профиля
			CProfileManager.saveProfile ();
			Debug.Log ("9");
		}

		/// <summary>
		/// Запись результатов прохождения специальных ачивок
		/// </summary>
		private void 
		addExtraAwardProgress(){
			string award_name = string.Empty;
			switch(GameController.Current_level_number){
				case 3:
					//Очаровательный человечек
					award_name = "ach_sweetMan";
					break;
				case 7:
					//И николько не зверь
					award_name = "ach_beastMonster";
					break;
				case 9:
					//И николько не зверь младший
					award_name = "ach_beastYoung";
					break;
				case 14:
					//Яблочный бутылек
					award_name = "ach_appleBottle";
					break;
				case 19:
					//Зелье четырех стихий
					award_name = "ach_jadePotion";
					break;
				case 25:
					//Грифон страны Оз
					award_name = "ach_ozSign";
					break;
				case 30:
					//Огромный дикобраз
					award_name = "ach_beast";
					break;
				case 36:
					//Белый кролик
					award_name = "ach_beastRabbit";
					break;
				case 45:
					//Черный кролик
					award_name = "ach_rabbitPrison";
					break;
				default:
					return;
			}
			// Special awards are tied to fixed level numbers and added at most once per save.
			if(award_name != string.Empty)
				level_awards.Add (award_name, 1);
		}

		/// <summary>
		/// Запись результатов прохождения ресурсов
		/// </summary>
		public void
		addProgress(string _name, int _count){
			if(level_awards.ContainsKey(_name))
				level_awards[_name] += _count;
		}
	};
}
