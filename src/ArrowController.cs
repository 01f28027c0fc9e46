/*
 * Turns a left-button drag into a shot. The press fixes a start point just past the main camera's
 * near clip plane. Each held frame mirrors the pointer through that point, so the arrow is drawn
 * opposite to the drag, capped at distance units. On release, if the drag beats minMove and
 * lockTouch is clear, the arrow turns translucent and a force from the start point and the arrow
 * body's centre goes to ballController.BallShoot. A stroke sound also plays, louder for longer
 * arrows, and while arrowActive is false the three arrow parts stay hidden.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour {

	public GameController gameController;
	public BallController ballController;

	private Vector3 pos1;
	private Vector3 pos2;
	public Vector3 getForce;
	/// <summary>
	/// Arrow vector from pos1 to the mirrored pointer, at most distance long; it drives the
	/// position, length and rotation of all three parts.
	/// </summary>
	private Vector3 v3;
	
	public Material arrowBodyNoAlpha, arrowTriangleNoAlpha, arrowBodyAlpha, arrowTriangleAlpha;
	public GameObject arrowBody, arrowTriangle, arrowBottomLine;
	
	public bool arrowActive = true;
	
	public bool lockTouch = false;
	
	public AudioClip ballStroke;
	
	private float objectHeight = 1f;
	private float power = 4f;
	private float distance = 3.5f;
	private float minMove = 1f;

	void Start ()
	{
		arrowBody.SetActive(false);
		arrowTriangle.SetActive(false);
		arrowBottomLine.SetActive(false);
		
		pos1 = Vector3.zero;
		pos2 = Vector3.zero;
	}
	
	void OnGUI () {
		if (arrowActive)
		{
			if (Input.GetMouseButtonDown(0))
			{
				pos1 = Vector3.zero;
				pos2 = Vector3.zero;
				
				// The extra half unit gives ScreenToWorldPoint a depth in front of the camera;
				// press and hold use the same depth.
				var nearClipPlaneFix = Camera.main.nearClipPlane + 0.5f;
				
				pos1 = new Vector3(Input.mousePosition.x, Input.mousePosition.y, nearClipPlaneFix);
				pos1 = Camera.main.ScreenToWorldPoint(pos1);
				pos2 = pos1;
			}
			
			if (Input.GetMouseButton(0))
			{
				var nearClipPlaneFix = Camera.main.nearClipPlane + 0.5f;
				
				pos2 = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, nearClipPlaneFix);
				pos2 = Camera.main.ScreenToWorldPoint (pos2);
				
				//z축 180도
				pos2 = RotatePointAroundPivot(pos2, pos1, new Vector3(0f, 0f, 180f));
				
				// Drags of minMove or less hide the arrow, so a tap or tiny wobble draws nothing.
				var disVecFix = Vector3.Distance (pos2, pos1);
				
				if (disVecFix > minMove)
				{
					arrowBody.SetActive(true);
					arrowTriangle.SetActive(true);
					arrowBottomLine.SetActive(true);
					
					v3 =  pos2 - pos1;
					var arrowDistance = Vector3.Distance(pos2, pos1);
					
					if (arrowDistance > distance)
					{
						// A longer drag keeps its direction but is cut to distance, so a 5-unit
						// drag draws a 3.5-unit arrow.
						v3 = v3.normalized * distance;
					}
					
					arrowBody.transform.position = pos1 + (v3/2);
					// The body stretches along local y: a 3.5-unit arrow gives 3.5 / 1 - 1 = 2.5.
					var getScale = (v3.magnitude / objectHeight) - minMove;
					arrowBody.transform.localScale = new Vector3(arrowBody.transform.localScale.x, getScale, 
					                                       arrowBody.transform.localScale.z);
					arrowBody.transform.rotation = Quaternion.FromToRotation(Vector3.up, v3);
					
					arrowTriangle.transform.position = v3 + pos1;
					arrowTriangle.transform.rotation = Quaternion.FromToRotation(Vector3.up, v3);
					
					// The bottom line sits 0.475 units from pos1 along the arrow's direction,
					// whatever the arrow's length.
					arrowBottomLine.transform.position = pos1 + v3.normalized * (0.95f/2f);
					arrowBottomLine.transform.rotation = Quaternion.FromToRotation(Vector3.up, v3);
				}
				else
				{
					arrowBody.SetActive(false);
					arrowTriangle.SetActive(false);
					arrowBottomLine.SetActive(false);
					arrowBody.transform.localScale = new Vector3(arrowBody.transform.localScale.x, 0, 0);
				}
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				arrowBody.SetActive(false);
				arrowTriangle.SetActive(false);
				arrowBottomLine.SetActive(false);
				// Rotating back by 180 degrees restores the real pointer position; the distance to
				// pos1 stays the same.
				pos2 = RotatePointAroundPivot(pos2, pos1, new Vector3(0f, 0f, 180f));
				
				if (!lockTouch)
				{
					var dis = Vector2.Distance (pos2, pos1);
					
					if (dis > minMove)
					{
						// Only one shot is taken until lockTouch is cleared again from outside this
						// class; a drag too short to shoot locks nothing.
						lockTouch = true;
						
						SetArrowAlpha(true);
						
						// arrowBody still sits at pos1 + v3/2 from the last held frame, so the
						// force uses half of the drawn arrow.
						getForce = GetForceFrom(pos1, arrowBody.transform.position);
						
						ballController.getArrowLength = Vector2.Distance(pos1, arrowBody.transform.position);
						ballController.BallShoot(getForce);
						
						// The body centre is at most 1.75 units from pos1, so the volume tops out
						// near 1.75 / 8 ≈ 0.22.
						GetComponent<AudioSource>().volume = Mathf.Clamp01(Vector2.Distance(pos1, arrowBody.transform.position) / 8f);
						GetComponent<AudioSource>().PlayOneShot(ballStroke);
						
						pos1 = Vector3.zero;
						pos2 = Vector3.zero;
					}
				}
			}
		}
		else
		{
			arrowBody.SetActive(false);
			arrowTriangle.SetActive(false);
			arrowBottomLine.SetActive(false);
		}
	}
	
	/// <summary>
	/// The bottom line shares the body's material in both states; the shot calls this with true.
	/// </summary>
	public void SetArrowAlpha(bool alphaEnabled)
	{
		if (alphaEnabled)
		{
			arrowBody.GetComponent<Renderer>().material = arrowBodyAlpha;
			arrowTriangle.GetComponent<Renderer>().material = arrowTriangleAlpha;
			arrowBottomLine.GetComponent<Renderer>().material = arrowBodyAlpha;
		}
		else
		{
			arrowBody.GetComponent<Renderer>().material = arrowBodyNoAlpha;
			arrowTriangle.GetComponent<Renderer>().material = arrowTriangleNoAlpha;
			arrowBottomLine.GetComponent<Renderer>().material = arrowBodyNoAlpha;
		}
	}
	
	/// <summary>
	/// Ignores z and scales the offset by power and by its own length over 1.6, so force grows with
	/// the square of the length: a 1.75-unit offset gives 1.75 × 4 × 1.75 / 1.6 ≈ 7.66.
	/// </summary>
	private Vector2 GetForceFrom(Vector3 fromPos, Vector3 toPos)
	{
		var readyVec2 = new Vector2(toPos.x, toPos.y) - new Vector2(fromPos.x, fromPos.y);
		var v1 = new Vector2(toPos.x, toPos.y);
		var v2 = new Vector2(fromPos.x, fromPos.y);
		var dis = Vector2.Distance(v1, v2);
		var fix = dis/1.6f;
		var finalVec2 = readyVec2 * power * fix;
		
		return finalVec2;
	}
	
	/// <summary>
	/// With 180 degrees about z, the x and y offsets from the pivot flip sign and z is kept: pivot
	/// (0,0,0) and point (1,2,0) give (-1,-2,0).
	/// </summary>
	public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
	{
		var dir = point - pivot; // get point direction relative to pivot
		dir = Quaternion.Euler(angles) * dir; // rotate it
		point = dir + pivot; // calc rotated point
		return point;
	}
}
