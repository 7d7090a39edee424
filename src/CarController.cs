/*
 * Moves a car along the straight segment between the Left and Right child points toward a marker
 * that a held mouse button places, at Speed units per second, hiding the marker once the car
 * arrives.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{
	public Transform CarTransform;
	// Use this for initialization
	void Start ()
	{
		Left = transform.Find ("Left").position;
		Right = transform.Find ("Right").position;

		target = transform.Find ("target");

		MoveDirection = (Left - Right).normalized;
		targetPosition = Left;
		target.position = targetPosition;
	}

	public float Speed;
	Vector3 Left;
	Vector3 Right;
	Vector3 MoveDirection;
	Vector3 targetPosition;
	Transform target;

	float MouseA=0.5427661f;
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetMouseButton(0))
		{
			Vector2 MousePosition=Input.mousePosition;
			Vector3 mouseToWorld=Camera.main.ScreenPointToRay(MousePosition).origin;
			float b=mouseToWorld.y-MouseA*mouseToWorld.x;
			// k is where the line through the mouse point with slope MouseA crosses the segment, 0
			// at Right and 1 at Left, clamped to that range.
			float k=((Right.y-MouseA*Right.x)-b)/(MouseA*(Left.x-Right.x)+Right.y-Left.y);
			if(k<0)
				k=0;
			if(k>1)
				k=1;
			targetPosition=Vector3.Lerp(Right,Left,k);
			target.position=targetPosition;
		}

		float deltaMove = Speed * Time.deltaTime;

		if ((CarTransform.position - targetPosition).sqrMagnitude < deltaMove * deltaMove)
		{
			CarTransform.position = targetPosition;
			target.gameObject.SetActive(false);
		}
		else
		{
			// Steps toward Left while the car's x exceeds the target's, which relies on Left
			// having the smaller x.
			CarTransform.position += MoveDirection * deltaMove*Mathf.Sign(-targetPosition.x+CarTransform.position.x);
			target.gameObject.SetActive(true);
		}
	}
    void OnMouseDown()
    {
        Debug.Log("Drag start!");
    }
    void OnMouseUp()
    {
        
        Debug.Log("Drag ended!");
    }
}
