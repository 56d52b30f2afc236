/*
 * Splash sequence: Awake sets the GameManager state to Splash. The Start coroutine then optionally
 * fades the window in, waits WaitTime, switches to the profile-selection state and loads the
 * MainMenu scene additively. Finally it optionally fades out and destroys ParentSceneNode. FadeIn
 * and FadeOut share currentColor and fadeCompleted.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BitWindow))]
public class SplashScreen : MonoBehaviour {

	public float WaitTime = 4f;
	public float FadeTime = 1.5f;
	public bool Fade = true;
	
	private bool fadeCompleted;
	private Color currentColor;
	private float fadeSpeed;

	public GameObject ParentSceneNode;

	private BitWindow window;

	private void Awake(){
		// Runs before Start, so the state is Splash while the fade and the wait take place.
		GameManager.Instance.ChangeState(GameManager.GameStates.Splash);
	}
	
	private IEnumerator Start () {
		window = GetComponent<BitWindow>();
		// With FadeTime 1.5, alpha moves by about 0.667 per second.
		fadeSpeed = 1/FadeTime;
		fadeCompleted = false;
		
		currentColor = window.Color;
		if(Fade){
			currentColor.a = 0f;
			window.Color = currentColor;
			window.enabled = true;
			window.Visible = true;
			

			yield return StartCoroutine(FadeIn());
		} else {
			window.Visible = true;
		}
		
		yield return new WaitForSeconds(WaitTime);
		
		GameManager.Instance.ChangeState(GameManager.GameStates.MainMenuProfileSelection);
		
		AsyncOperation op = Application.LoadLevelAdditiveAsync("MainMenu");
		while(!op.isDone)
		{
			Debug.Log("Loading..."+ op.progress);
			yield return op;
		}
		
		if(Fade){
			// FadeIn ended with the flag true; without this reset FadeOut would stop at once and
			// leave the window opaque.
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
}
