/*
 * Makes the object pulse in x and y: it grows at speed1 per second until x reaches 1.04, then
 * shrinks at speed2 until x is 1 or less, and repeats. The frame that reaches a bound only flips
 * the direction, without scaling.
 */
using UnityEngine;

public class HadsBtnEffect : MonoBehaviour
{
	private bool changeAnim = true;
	private float scaleX, scaleY;
	public float speed1, speed2;
	
	void Update()
	{
		if (changeAnim == true)
		{
			if (transform.localScale.x >= 1.04f)
			{
				ChangeScale();
			}
			else
			{
				var v = speed1 * Time.deltaTime;
				transform.localScale = new Vector3(transform.localScale.x + v, transform.localScale.y + v,
				                                   transform.localScale.z);
			}
		}
		else
		{
			if (transform.localScale.x <= 1f)
			{
				ChangeScale();
			}
			else
			{
				var v = speed2 * Time.deltaTime;
				transform.localScale = new Vector3(transform.localScale.x - v, transform.localScale.y - v,
				                                   transform.localScale.z);
			}
		}
	}
	
	void ChangeScale ()
	{
		changeAnim = !changeAnim;
	}
}
