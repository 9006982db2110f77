using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Alternates two lights forever. The first is lit only after t1 seconds. After that, l1 stays lit
/// for t2 seconds and l2 for t1 seconds.
/// </summary>
public class LightFs : MonoBehaviour {

	public float t1;
	public float t2;
	public Light l1;
	public Light l2;

	// Use this for initialization
	IEnumerator Start ()
	{
		// dont block this coroutine,exit and return later
		while( true )
		{
			// wait for t1 seconds
			yield return new WaitForSeconds( t1 );

			// switch to the first light
			l1.intensity = 1;
			l2.intensity = 0;

			// wait for t2 seconds
			yield return new WaitForSeconds( t2 );

			// switch to the second light
			l1.intensity = 0;
			l2.intensity = 1;
		}
	}
}
