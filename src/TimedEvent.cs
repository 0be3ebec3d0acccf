/*
 * Pairs a deadline with completion listeners that OnComplete runs if any exist; as a struct, each
 * copy keeps its own subscribers.
 */
using System;
using UnityEngine;


/*	timestamp - point in time at which all operations should be completed
	onComplete - method which will be called when all operations are complete
*/
public struct TimedEvent {
	public DateTime timestamp;
	public event CommonTypes.Callback onComplete;
	
	public void OnComplete () {
		if(onComplete != null) {
			onComplete();
		}
	}
}
