using UnityEngine;
using UnityEngine.UI;

public class CDisappear : MonoBehaviour {
	public Image image;
	public float showTime = 3.0f;

	float timeToEnd = -1.0f;
	// Use this for initialization
	void Start (){}

	public void
	Show(Vector2 position){
		transform.position = position;
		timeToEnd = showTime;
	}

	// Update is called once per frame
	void Update () {
		if (timeToEnd > 0) {
			timeToEnd -= Time.deltaTime;
			// Remaining seconds are used directly as alpha, so the image only begins to fade in
			// its last second.
			image.color = new Color (1.0f, 1.0f, 1.0f, timeToEnd);
		}
	}
}
