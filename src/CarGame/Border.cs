/*
 * A moving obstacle that CarGameController advances each frame and tests against the car, invoking
 * Effect on contact.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CarGame
{
    public class Border : MonoBehaviour
    {
		public bool isHit;
		public float speed;

        bool isActive;
		/// <summary>
		/// Dividing by the length of the x and y parts makes the xy speed 1 before scaling by
		/// speed.
		/// </summary>
		Vector3 direction = new Vector3(-19.51863f,-10.59405f,-16.39346f)/new Vector2(-19.51863f,-10.59405f).magnitude;
		public UnityEvent Effect;
		void Start ()
		{
			direction*=speed;
		}
		
		public void ControllerUpdate (float deltaTime)
		{
			if(isActive==false)
				return;
			
			transform.position += direction*deltaTime;
		}

        public void setActiv(float _speed, bool _isActiv)
        {
			direction*=_speed;
            isActive = _isActiv;
			isHit=false;
        }

        public void AddScore()
        {
            Debug.Log("AddScore");
            // Relies on the border sitting two levels under the CarGameController.
            transform.parent.parent.GetComponent<CarGameController>().ChangeScore(1);
        }
        public void SubScore()
        {
            Debug.Log("SubScore");
            transform.parent.parent.GetComponent<CarGameController>().ChangeScore(-1);

        }

    }
}
