using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace game
{
	public class CImageHolder : MonoBehaviour {
		public List<Sprite> Sprites = new List<Sprite>();
		private SpriteRenderer spriteRenderer;
		private Image image;
		private int curentIndex = 0;

		private void OnEnable(){
			spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			image = gameObject.GetComponent<Image> ();
			// With neither renderer the script removes itself, since it has nothing to set sprites
			// on.
			if(!spriteRenderer && !image)
				Destroy (this);			//Если на обьекте нет ни SpriteRenderer, ни Image, то скрипт на нем лишний
		}

		/// <summary>
		/// Устанавливает спрайт по индексу
		/// </summary>
		/// <returns><c>true</c>, если индекс находится в диапазоне и спрайт был успешно установлен, <c>false</c> в противном случае.</returns>
		public bool
		SetSpriteByIndex(int index){
			if(index < 0 || index >= Sprites.Count)
				return false;

			// Choosing the current index returns false as well, so NextSprite and PrivSprite also
			// stop on a repeat.
			if (index == curentIndex)
				return false;
			
			if(spriteRenderer)
				spriteRenderer.sprite = Sprites[index];
			else
				image.sprite = Sprites[index];
			curentIndex = index;
			return true;
		}

		/// <summary>
		/// Устанавливает следующий спрайт в списке
		/// </summary>
		/// <returns><c>true</c>, если не было достигнуто конца списка и спрайт был успешно установлен, <c>false</c> в противном случае.</returns>
		public bool
		NextSprite(){
			return SetSpriteByIndex (curentIndex + 1);
		}

		/// <summary>
		/// Устанавливает предыдущий спрайт в списке
		/// </summary>
		/// <returns><c>true</c>, если не было достигнуто начала списка и спрайт был успешно установлен, <c>false</c> в противном случае.</returns>
		public bool
		PrivSprite(){
			return SetSpriteByIndex (curentIndex - 1);
		}

		/// <summary>
		/// Устанавливает следующий спрайт в списке
		/// </summary>
		public void
		NextSpriteV(){
			SetSpriteByIndex (curentIndex + 1);
		}

		public int
		getCount(){return Sprites.Count;}

		/// <summary>
		/// Устанавливает случайный спрайт
		/// </summary>
		public void
		RandomSprite(){
			int index = Random.Range (0, Sprites.Count);
			SetSpriteByIndex (index);
		}

		/// <summary>
		/// Auto update list of sprites
		/// </summary>
		public void autoUpdate(float time){
			// Starts from the first slot without setting its sprite; whatever is shown stays until
			// the first switch.
			curentIndex = 0;
			StartCoroutine(switchImageByTimer(time));
		}

		private IEnumerator
		switchImageByTimer(float time){
			if (Sprites.Count <= 1 || curentIndex >= Sprites.Count)
				yield break;
			// Spreads the total time over the remaining switches: 4 sprites over 3 s give a switch
			// every 1 s.
			float wait_timer = time/(Sprites.Count - curentIndex - 1);
			yield return new WaitForSeconds(wait_timer);
			while(NextSprite()){
				yield return new WaitForSeconds(wait_timer);
			}
			yield break;
		}
	}
}
