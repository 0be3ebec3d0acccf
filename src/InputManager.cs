/*
 * Gathers per-frame input through a singleton: touches for finger ids below four, read only while
 * no input lock is held, plus the states of the two triggers. Locks are one shared static count,
 * so each Lock needs a matching Unlock, given directly or through a timeout. Trigger Down and Up
 * flags stay set until ResetInputStates clears them.
 */
using UnityEngine;

public class InputManager : Singleton<InputManager> {

	public InputState RightTriggerState = new InputState();
	public InputState LeftTriggerState = new InputState();

	public struct InputState 
	{
		public bool Down;
		public bool Up;
		public bool Hold;
	}

	bool remote;

	// Use this for initialization
	public override void Awake () {
		base.Awake();
		
		remote = false;
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		if (!IsLocked)
			ProcessTouchInput ();

		ProcessDebugKeys();	
	}
	
	public virtual void ProcessDebugKeys() {
	
	}
	
	public virtual void ProcessMouseInput() {
	
	}
	
	public virtual void ProcessKeyboardInput() {
	
	}
	
	public virtual void ProcessPCInput() {
	
	}

	public virtual void ProcessTouchInput() {	
		foreach(var touch in Input.touches) {
			if(touch.fingerId < 4) {
				ProcessTouchInput(touch);
			}
		}
	}

	public virtual void ProcessTouchInput (Touch touch) {
	
	}

	public static void Lock (float timeout) {
		Lock ();
		// The scheduled Unlock lowers whatever count exists when it fires, including locks taken
		// after a ReleaseAllLocks.
		Timer.Add("Lock_"+Time.time, timeout, Unlock);
	}

	static int _lockCount = 0;
	public static bool IsLocked {
		get {
			return _lockCount > 0;
		}
	}

	public static void Lock () {
		++_lockCount;
	}
	public static void Unlock () {
		if(_lockCount > 0) --_lockCount;
	}
	public static void ReleaseAllLocks () {
		_lockCount = 0;
	}


	public void SetInputStates ()
	{
		SetState("RightTrigger", ref RightTriggerState );
		SetState("LeftTrigger", ref LeftTriggerState );
	}
	/// <summary>
	/// Takes the state by ref because InputState is a struct, and changes to a copy would be lost.
	/// Checking Hold lets an analog trigger report one Down when it rises above zero and one Up
	/// when it falls back.
	/// </summary>
	void SetState(string buttonName ,ref InputState state)
	{
		if(Input.GetButtonDown(buttonName)  || (Input.GetAxis(buttonName) > 0 && !state.Hold) )
		{
			state.Hold = true;
			state.Down = true;
		}
		if(Input.GetButtonUp(buttonName)  ||  (Input.GetAxis(buttonName) <= 0 && state.Hold))
		{
			state.Hold = false;
			state.Up = true;
		}
	}
	public void ResetInputStates ()
	{
		RightTriggerState.Down = false;
		RightTriggerState.Up = false;
		
		LeftTriggerState.Down = false;
		LeftTriggerState.Up = false;
	}

}
