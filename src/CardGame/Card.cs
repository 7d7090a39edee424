/*
 * A memory-game card that flips with an animation and reports clicks to CardGameController.
 * SetCard must run first; it assigns the photo sprite and resets the card face down.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CardGame
{
	public class Card : MonoBehaviour 
	{
		static Quaternion Open=Quaternion.Euler(0,180,0);
		static Quaternion Close=Quaternion.Euler(0,0,0);
		[SerializeField]Sprite OpenFront;
		[SerializeField]Sprite CloseFront;
		Collider2D collider;
		Sprite CardSprite;
		public float RotationSpeed;
		float curentAngleT;
		bool isOpen;
		Image CardImage;
		Image CardFront;
		CardGameController controller;
		public UnityEvent ClickEffect;

		/// <summary>
		/// Compares sprite references, so matching cards must share one Sprite asset.
		/// </summary>
		public static bool isSpriteEqual(Card a, Card b)
		{
			return (a.CardSprite == b.CardSprite);
		}

		public void SetCard(CardGameController _controller, Sprite sprite)
		{
			controller = _controller;
			CardSprite=sprite;
			CardFront=GetComponent<Image>();
			CardImage=transform.Find("Photo").GetComponent<Image>();
			CardImage.sprite=CardSprite;
			collider=GetComponent<Collider2D>();
			transform.rotation=Close;
			curentAngleT=0;
			CardImage.enabled=false;
			collider.enabled=true;
		}
		void OnMouseUp()
		{

			ClickEffect.Invoke();
			collider.enabled=false;
			// Passed on so the controller waits until the flip ends; RotationSpeed 2 gives 0.5 s.
			float animationTime = 1/RotationSpeed;
			controller.ClickOn(this, animationTime);
            isOpen=true;
		}
		void Update()
		{
			if((isOpen==true)&&(curentAngleT>=1))
				return;
			if((isOpen==false)&&(curentAngleT<=0))
				return;

			// curentAngleT runs from 0 to 1 while open and back to 0 after Hide; the photo and
			// front sprite switch past 0.5, when the card stands edge-on at 90 degrees.
			curentAngleT+=Time.deltaTime*RotationSpeed*(isOpen?1:-1);
			if(curentAngleT<0)
				curentAngleT=0;
			if(curentAngleT>1)
				curentAngleT=1;

			transform.rotation=Quaternion.Lerp(Close,Open,curentAngleT);
			CardImage.enabled=(curentAngleT>0.5f);
			CardFront.sprite=(CardImage.enabled)?OpenFront:CloseFront;
		}

		internal bool IsSprite (Sprite sprite)
		{
			return (sprite==CardSprite);
		}
		internal void Hide ()
		{
			isOpen=false;
			collider.enabled=true;
		}
		internal void Off ()
		{
			collider.enabled=false;
			gameObject.SetActive(false);
		}
	}
}
