/*
 * Input emulation for an agent: both axes read zero, and the update coroutine yields once and
 * ends.
 */
using System.Collections;
using Behave.Runtime;
using UnityEngine;

public partial class AIInputReader : InputReader, IAgent
{
	#region Input Emulation
	public override float AxisX ()
	{
		return 0.0f;
	}
	public override float AxisY ()
	{
		return 0.0f;
	}
	IEnumerator Update (float elapsedTime)
	{
		yield return 0;
	}
	#endregion

}
