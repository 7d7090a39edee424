using UnityEngine;
using System.Collections;

namespace game
{
	public static class MoveCurves
	{
		/// <summary>
		/// Flies the transform to `to` at `speed` world units per second along an arc whose peak is a
		/// quarter of the distance above the straight line; it ends exactly at `to`.
		/// </summary>
		public static IEnumerator Parabola(Transform transform, Vector3 to, float speed)
		{
			Vector3 start = transform.position;
			float distance = (to - start).magnitude;
			float t = 0;
			while (t < 1)
			{
				t += Time.deltaTime * speed / distance;
				if (t > 1)
					t = 1;
				transform.position = Vector3.Lerp(start, to, t) + Vector3.up * distance * t * (1 - t);
				yield return null;
			}
			transform.position = to;
		}
	}
}
