/*
 * Prints Unity's call order to the console. Start launches two coroutines: one prints 0 to 9, one
 * number per frame, and one alternates "waiting" and "executing" while the game plays. Meanwhile
 * Update prints on every frame.
 */
using System.Collections;
using UnityEngine;

public class CoroutineTest1 : MonoBehaviour {
    private int frameWaitCounter;
    public int InfiniteCoroutineWaitingFrames = 3;

    private void Start() {
        print("Start");
        StartCoroutine(myCoroutine1());
        StartCoroutine(myInfiniteCoroutine());
    }

    private void Update() {
        print("Update");
    }

    private IEnumerator myCoroutine1() {
        var i = 0;
        while(i < 10) {
            print(i);
            // Yielding a plain int resumes the coroutine on the next frame, so one number prints
            // per frame.
            yield return i;
            i++;
        }
    }

    private IEnumerator myInfiniteCoroutine() {
        while(Application.isPlaying) {
            // With the default of 3, the counter climbs 1, 2, 3 over three "waiting" frames; the
            // fourth frame sees 3 > 2, resets it and prints "executing".
            if(frameWaitCounter > InfiniteCoroutineWaitingFrames-1) {
                frameWaitCounter = 0;
                print("executing");
                yield return 0;
            }else {
                frameWaitCounter++;
                print("waiting");
                yield return 0;
            }
        }
    }

}
