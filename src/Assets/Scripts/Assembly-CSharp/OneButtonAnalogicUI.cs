/*
 * One-button direction input: an arrow pauses at each right angle, then turns at RotationSpeed
 * degrees per second to the next one. inputs holds the unit vector for its angle, so 0° gives
 * (0,1) and 90° gives (1,0). ShowUI resets and starts the UpdateAnimation coroutine, and HideUI
 * stops it.
 */
using UnityEngine;
using System.Collections;

public class OneButtonAnalogicUI : OneButtonUI {
	
	public Vector2 RotationPivot 	= Vector2.zero;
	public float RotationSpeed		= 20f;
	public float SquareAnglesPauseTime = 2f;
	public float ClampError			= 2f;
	public Texture NormalArrow;
	public Texture SquareAngleArrow;
	
	
	private bool playing 	= true;
	private bool squareAngle = true;
	private int nextSquareAngle = 90;
	private BitPicture directionArrow;
	private float squareAngleTime;
	
	public int PlayerIndex = 1;
	
	protected override void Start(){
		base.Start ();
		
		directionArrow = window.transform.FindChild("direction arrow").GetComponent<BitPicture>();
		directionArrow.Image = SquareAngleArrow;
		RotationPivot.Normalize();
		
		// PlayerIndex is 1-based. The configured speed replaces the inspector value, and the pause
		// lasts 20 / speed seconds, so speed 40 gives 0.5 s.
		RotationSpeed = GameManager.Instance.GameConfigurations[PlayerIndex - 1].OneButtonInterfaceSpeed;
		SquareAnglesPauseTime = 1f / (RotationSpeed / 20f);
	}

	public override void ShowUI ()
	{
		if(!window.Visible){
			inputs = Vector2.up;
			
			directionArrow.Image = SquareAngleArrow;
			directionArrow.RotationAngle = 0f;
			playing = true;	
			squareAngle = true;
			nextSquareAngle = 90;
			squareAngleTime = SquareAnglesPauseTime;
			
			window.Enabled = true;
			window.Visible = true;
			StartCoroutine("UpdateAnimation");
		}
	}

	public override void HideUI ()
	{
		StopCoroutine ("UpdateAnimation");
		window.Enabled = false;
		window.Visible = false;
		playing = false;
		
	}
	
	public IEnumerator UpdateAnimation(){
		while(playing){
			if(!squareAngle){
				directionArrow.RotationAngle += RotationSpeed * Time.deltaTime;
				directionArrow.RotationAngle = directionArrow.RotationAngle % 360f;
				
				// Example with ClampError 2: at 88.5° the gap to 90 is 1.5, so the arrow snaps to
				// 90 and the next target becomes 180; after snapping to 360, the target wraps to
				// 90 and the modulo brings the angle back near 0.
				if(nextSquareAngle - directionArrow.RotationAngle < ClampError){
					squareAngle = true;
					directionArrow.RotationAngle = nextSquareAngle;
					nextSquareAngle += 90;
					if(nextSquareAngle > 360){
						nextSquareAngle = 90;
					}
					squareAngleTime = SquareAnglesPauseTime;
					directionArrow.Image = SquareAngleArrow;
				}
				
		      	inputs.y = Mathf.Cos(directionArrow.RotationAngle * Mathf.Deg2Rad);
		        inputs.x = Mathf.Sin(directionArrow.RotationAngle * Mathf.Deg2Rad);
				
				Debug.Log("Angle "+ directionArrow.RotationAngle);
				
				yield return 0;
			} else {
				squareAngleTime -= Time.deltaTime;
				if(squareAngleTime <= 0f){
					squareAngle = false;
					directionArrow.Image = NormalArrow;
				}
				
				yield return 0;
			}
		}
	}


}
