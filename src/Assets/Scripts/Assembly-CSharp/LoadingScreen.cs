/*
 * Shows a loading window with an animated dotted label and optionally fades it in, then waits
 * WaitTime. It then loads a scene additively, chosen by the current GameManager state, optionally
 * fades out and destroys ParentSceneNode. Start is a coroutine that runs these steps in order,
 * while DotsAnim runs alongside it, timed by a Chronometer added at startup. FadeIn and FadeOut
 * share currentColor and the fadeCompleted flag, so the flag must be reset between them.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour {

	public float WaitTime = 2f;
	public float FadeTime = 1.5f;
	public bool Fade = true;
	
	private bool fadeCompleted;
	private Color currentColor;
	private float fadeSpeed;

	private const int 	loadingDotMax		= 3;
	private const float	loadingDotTime		= .15f;
	
	public GameObject 	ParentSceneNode;
	public BitWindow 	window;
	
	private BitLabel	lbLoading;
	private int			loadingDotCount;	
	private Chronometer loadingDotTimer;


	private IEnumerator Start () {

		lbLoading = transform.FindChild("lbLoading").GetComponent<BitLabel>();
		lbLoading.Text = GameManager.Instance.GetLocalizedText("LOADING");

		loadingDotTimer = gameObject.AddComponent<Chronometer>();
		loadingDotTimer.StartTime();
		
		StartCoroutine(DotsAnim());
		
		// Alpha change per second; with FadeTime 1.5, alpha grows by about 0.667 per second and
		// reaches 1 after 1.5 seconds.
		fadeSpeed = 1/FadeTime;
		fadeCompleted = false;
		
		currentColor = window.Color;
		if(Fade){
			currentColor.a = 0f;
			window.Color = currentColor;
			window.Visible = true;

			yield return StartCoroutine(FadeIn());
		} else {
			window.Visible = true;
		}
		
		yield return new WaitForSeconds(WaitTime);
		
		// States not listed here load no scene and go straight to the fade out.
		switch(GameManager.Instance.CurrentState){
			case GameManager.GameStates.Splash:
				// Only the splash case changes state before loading the main menu.
				GameManager.Instance.ChangeState(GameManager.GameStates.MainMenuProfileSelection);
				AsyncOperation op = Application.LoadLevelAdditiveAsync("MainMenu");
				while(!op.isDone)
				{
					Debug.Log("Loading..."+ op.progress);
					// Yielding the operation suspends until loading finishes, so the loop body
					// normally runs once.
					yield return op;
				}
				break;
			case GameManager.GameStates.MainMenu:
				AsyncOperation op3 = Application.LoadLevelAdditiveAsync("MainMenu");
				while(!op3.isDone)
				{
					Debug.Log("Loading..."+ op3.progress);
					yield return op3;
				}
				break;
			case GameManager.GameStates.SinglePlayerTimingEvent:
				AsyncOperation op1 = Application.LoadLevelAdditiveAsync("VariableCourseMatch");
				while(!op1.isDone)
				{
					Debug.Log("Loading..."+ op1.progress);
					yield return op1;
				}
				break;
			case GameManager.GameStates.SinglePlayerQualifyingMatch:
				AsyncOperation op2 = Application.LoadLevelAdditiveAsync("QualifyingMatch");
				while(!op2.isDone)
				{
					Debug.Log("Loading..."+ op2.progress);
					yield return op2;
				}
				break;
			case GameManager.GameStates.TwoPlayersQualifyingMatch:
				AsyncOperation op4 = Application.LoadLevelAdditiveAsync("QualifyingMatch");
				while(!op4.isDone)
				{
					Debug.Log("Loading..."+ op4.progress);
					yield return op4;
				}
				break;
		}
		
		if(Fade){
			// FadeIn left the flag true; without this reset FadeOut would return at once and leave
			// the window opaque.
			fadeCompleted = false;
			yield return StartCoroutine(FadeOut());
		}
		
		Destroy(ParentSceneNode);
	}
	
	public IEnumerator FadeOut() {
		while(!fadeCompleted){
			currentColor.a -= Time.deltaTime * fadeSpeed;
			if(currentColor.a <= 0f){
				currentColor.a = 0f;
				fadeCompleted = true;
				window.Color = currentColor;
			} else {
				Debug.Log("Current alpha: "+ currentColor.a);
				window.Color = currentColor;
				yield return 0;
			}
		}
	}
	
	public IEnumerator FadeIn() {
		while(!fadeCompleted){
			currentColor.a += Time.deltaTime * fadeSpeed;
			if(currentColor.a >= 1f){
				currentColor.a = 1f;
				fadeCompleted = true;
				window.Color = currentColor;
			} else {
				Debug.Log("Current alpha: "+ currentColor.a);
				window.Color = currentColor;
				yield return 0;
			}
		}
	}
	
	/// <summary>
	/// Each time more than loadingDotTime has passed, rewrites the label with 1, 2, 3 and then 1
	/// again trailing dots; the count starts at 0, so the first tick shows one dot. Loops until the
	/// object is destroyed.
	/// </summary>
	public IEnumerator DotsAnim(){
		while(true){
			if(loadingDotTimer.GetElapsed() > loadingDotTime){
				lbLoading.Text = GameManager.Instance.GetLocalizedText("LOADING");
				
				loadingDotCount++;
				if(loadingDotCount > loadingDotMax){
					loadingDotCount = 1;
				}
				
				for(int k = 0; k < loadingDotCount; k++){
					lbLoading.Text += ".";
				}
				
				loadingDotTimer.StartTime();	
			}
			yield return 0;
		}
	}

}
