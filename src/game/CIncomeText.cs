using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace game{
	public class CIncomeText : MonoBehaviour {

		/// <summary>
		/// Вывод анимацию текста и иконки с колличеством выпавших ресурсов
		/// </summary>
		/// <returns>Корутина анимации</returns>
		/// <param name="count">Колличество</param>
		/// <param name="resSprite">Иконка ресурса</param>
		/// <param name="pos">Позиция</param>
		/// <param name="isQueue">True - окно появится через 0.5 секунды от последнего появившегося окна</param>
		public IEnumerator show(int count, Sprite resSprite, Vector2 pos, bool isQueue){
			if(isQueue){
				// Queued pop-ups are spaced 0.5 s apart: a call while a pop-up is pending waits
				// for its slot, which it has already pushed LastTime past.
				float waitTime = LastTime - Time.time;
				if(waitTime > 0){
					LastTime += 0.5f;
					yield return new WaitForSeconds (waitTime);
				}
				else
					LastTime = Time.time + 0.5f;
			}
			Transform trans = gameObject.transform;
			gameObject.SetActive (true);
			gameObject.GetComponent<Text> ().text = "+" + count;	//Текст колличества ресурсов
			CommonIncludes.getChildGameObject (gameObject, "icon").GetComponent<Image> ().sprite = resSprite;	//Иконка ресурса
			Vector3 startPos = pos;
			trans.localPosition = Vector3.zero;
			startPos.z = trans.position.z;
			trans.position = startPos;

			//Постепенное появление текста
			for (float _scale = 0; _scale <= 1; _scale += 3 * Time.deltaTime) {
				trans.localScale = new Vector3(_scale, _scale, 1);
				yield return null;
			}
			
			Vector3 endPosition = startPos + new Vector3(0f, 1f);
			
			//Перемещение текста вверх
			for (float t = 0.0f; t <= 1.0f; t += Time.deltaTime) {
				trans.position = Vector3.Lerp(startPos, endPosition, t);
				yield return null;	
			}
			Destroy (gameObject);
		}
		
		/// <summary>
		/// Shared by all pop-ups so queuing works across instances.
		/// </summary>
		private static float LastTime = 0;
	}
}
