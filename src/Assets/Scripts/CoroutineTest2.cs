using UnityEngine;
using System.Collections;

/// <summary>
/// A test class to learn how coroutines work.
/// </summary>
public class CoroutineTest2 : MonoBehaviour
{
	/// <summary>
	/// Some values that another coroutine will yield.
	/// </summary>
	public int[] OtherCoroutineValues;
	
	/// <summary>
	/// The value that will break the loop on the other coroutine.
	/// </summary>
	public int OtherCoroutineStopValue;
	
	public int Frequency;

	IEnumerator Start()
	{
		print("Start");
		// Keeps the divisor at 1 or more. A Frequency of 4 gives a 0.25 s interval.
		Frequency = Mathf.Clamp(Frequency, 1, int.MaxValue);
		// Start resumes only after myCoroutine ends. Each yielded int waits one frame, so this
		// takes about ten frames.
		yield return StartCoroutine(myCoroutine());
		
		print("Start calls finished");
		
		StartCoroutine(myCustomUpdate());
	}

	void Update()
	{
		print("Update");
	}

	IEnumerator myCoroutine()
	{
		for (int i = 0; i < 10; i++)
		{
			print(i);
			yield return i;
		}
	}
	
	IEnumerator myCustomUpdate()
	{
		while (Application.isPlaying)
		{
			yield return new WaitForSeconds(1f/Frequency);
			print("My Update");
		}
	}

	/// <summary>
	/// Stops before yielding the first value equal to OtherCoroutineStopValue.
	/// </summary>
	IEnumerable otherCoroutine()
	{
		if (OtherCoroutineValues != null)
		{
			for (int i = 0; i < OtherCoroutineValues.Length; i++)
			{
				if (OtherCoroutineValues[i] == OtherCoroutineStopValue)
				{
					print("stop value found: " + OtherCoroutineValues[i]);
					yield break;
				}
				
				print(OtherCoroutineValues[i]);
				yield return OtherCoroutineValues[i];
				
			}
		}
	}
}
