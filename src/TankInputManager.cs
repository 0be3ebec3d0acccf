/*
 * Turns mouse, trigger, keyboard and touch input into the player tank's down, hold, up and flick
 * calls. Update runs the base input loop only during the GAME state with a player present;
 * otherwise it handles only Escape and debug keys. Touch input splits the screen into left and
 * right halves and tracks at most one finger per side by finger id. Each side can raise one flick
 * per press once the finger moves far enough from where it started. Losing application focus
 * clears this per-finger state.
 */
using UnityEngine;

/// <summary>
/// Tank input manager.
/// </summary>
public class TankInputManager : InputManager {
	/// <summary>
	/// Player object
	/// </summary>
	protected PlayerTank player;

	/// <summary>
	/// Left side touch
	/// </summary>
	protected Vector2 left;

	/// <summary>
	/// Right side touch
	/// </summary>
	protected Vector2 right;

	/// <summary>
	/// Current side when looping.
	/// </summary>
	Side side1 = Side.NULL;
	/// <summary>
	/// side1 and side2 remember the side a left or right press began on, so hold and up events
	/// report that side; side is the scratch value for the touch being processed.
	/// </summary>
	Side side2 = Side.NULL;
	Side side = Side.NULL;

	/// <summary>
	/// Touch id
	/// </summary>
	protected int touchIDLeft = -1;
	/// <summary>
	/// -1 means no finger owns that side; a new press on a side is accepted only while its id is
	/// -1.
	/// </summary>
	protected int touchIDRight = -1;

	private Vector2 change;

	private Vector2 changeNormalized;

	/// <summary>
	/// How freash left flick
	/// </summary>
	private bool leftFlick = false;

	/// <summary>
	/// How freash right flick
	/// </summary>
	private bool rightFlick = false;

	/// <summary>
	/// Minimum travel in screen pixels along the dominant axis before a drag counts as a flick.
	/// </summary>
	protected float flickDistance = 40;

	public static TankInputManager InstanceTIM;

	public override void Awake()
	{
		// Set on each Awake, so the most recently awoken instance is the one this static refers
		// to.
		InstanceTIM = this;
		player = FindObjectOfType<PlayerTank> ();
		InputManager.ReleaseAllLocks ();
	}
	protected override void Update()
	{	
		if (player != null && PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME) {
			base.Update ();
		} else {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				Singleton<ScreenManager>.Instance.Back ();
			}
			ProcessDebugKeys ();
		}
	}

	public override void ProcessDebugKeys ()
	{
		base.ProcessDebugKeys ();
	}

	/// <summary>
	/// Input map for PC.
	/// </summary>
	void PCAiming ()
	{
		// PC aiming always acts as the right side; mouse button 0 and either trigger share the
		// same down, hold and up path.
		side = Side.RIGHT;
		if (LeftTriggerState.Down)
		{
			Debug.Log ("Pressed");
		}
		if (Input.GetMouseButtonDown (0) || LeftTriggerState.Down || RightTriggerState.Down) {
			player.OnInputDown (side, Input.mousePosition);
			side1 = side;
		}

		if (Input.GetMouseButton (0) || LeftTriggerState.Hold || RightTriggerState.Hold) {
			player.OnInputHold (side1, Input.mousePosition);
		}

		if (Input.GetMouseButtonUp (0) || LeftTriggerState.Up || RightTriggerState.Up) {
			player.OnInputUp (side1, Input.mousePosition);
			side1 = Side.NULL;
		}
	}

	void PCButtons ()
	{
		// The else-if chain handles at most one key per frame; Z gives a left press and release,
		// while X, C and V use GetKey, so their flicks repeat every frame the key is held.
		if (Input.GetKeyDown (KeyCode.Z)) {
			player.OnInputDown (Side.LEFT, Vector2.zero);
		} else if (Input.GetKeyUp (KeyCode.Z)) {
			player.OnInputUp (Side.LEFT, Vector2.zero);
		} else if (Input.GetKey (KeyCode.X)) {
			player.OnInputFlick (Side.LEFT, Direction.DOWN);
		} else if (Input.GetKey (KeyCode.C)) {	
			player.OnInputFlick (Side.LEFT, Direction.RIGHT);
		} else if (Input.GetKey (KeyCode.V)) {	
			player.OnInputFlick (Side.LEFT, Direction.UP);
		}
	}

	public override void ProcessPCInput ()
	{
		PCAiming ();
		PCButtons ();
		base.ProcessPCInput ();
	}

	/// <summary>
	/// Input map for touch-screen input.
	/// </summary>
	/// <param name="touch">Touch</param>
	public override void ProcessTouchInput (Touch touch)
	{
		// A touch is left-side if its finger already owns the left, or if it is not the right
		// side's finger and lies in the left half of the screen. A second finger landing on the
		// left while the left is held enters this branch but is ignored, because touchIDLeft is
		// not -1.
		if (touch.fingerId == touchIDLeft || (touch.fingerId != touchIDRight && touch.position.x < Screen.width / 2)) {
			side = Side.LEFT;
			if (touch.phase.Equals (TouchPhase.Began) && touchIDLeft == -1) {
				touchIDLeft = touch.fingerId;
				player.OnInputDown (side, touch.position);
				side1 = side;
				left = touch.position;
				leftFlick = true;
			}
			if (touch.phase.Equals (TouchPhase.Moved) && touchIDLeft == touch.fingerId) 
			{               
				// Hold is reported on every move, whether or not a flick has already fired.
				player.OnInputHold (side1, touch.position);
				if (leftFlick) 
				{
					// Displacement is measured from where the press started, not from the last
					// frame. Example: start (100,100), now (110,150) gives change (10,50); y
					// dominates and 50 is over 40, so UP fires and leftFlick stays off until the
					// next press.
					change = touch.position - left;
					changeNormalized = change.normalized;
					if (Mathf.Abs (changeNormalized.x) < Mathf.Abs (changeNormalized.y)) {
						if (change.y < -flickDistance) {
							player.OnInputFlick (side1, Direction.DOWN);
							leftFlick = false;
						} 
						if (change.y > flickDistance) {
							player.OnInputFlick (side1, Direction.UP);
							leftFlick = false;
						}
					} else if (Mathf.Abs (change.x) > Mathf.Abs (change.y)) {
						if (change.x < -flickDistance) {
							player.OnInputFlick (side1, Direction.LEFT);
							leftFlick = false;
						} 
						if (change.x > flickDistance) {
							player.OnInputFlick (side1, Direction.RIGHT);
							leftFlick = false;
						}
					}	
				}
			}
			if ((touch.phase.Equals (TouchPhase.Ended) || touch.phase.Equals (TouchPhase.Canceled)) && touchIDLeft == touch.fingerId) {
				// Ended or Canceled frees the side for a new finger and reports the release at the
				// touch's final position.
				touchIDLeft = -1;
                leftFlick = false;
                player.OnInputUp (side1, touch.position);
			}
		} else {
			// Mirrors the left branch for the right side, using touchIDRight, side2, right and
			// rightFlick.
			side = Side.RIGHT;
			if (touch.phase.Equals (TouchPhase.Began) && touchIDRight == -1) {
				touchIDRight = touch.fingerId;
				player.OnInputDown (side, touch.position);
				side2 = this.side;
                rightFlick = true;
                right = touch.position;
			} 
			if (touch.phase.Equals (TouchPhase.Moved) && touchIDRight == touch.fingerId)  
			{
				player.OnInputHold (side2, touch.position);
                if (rightFlick)
                {
                    change = touch.position - right;
                    changeNormalized = change.normalized;
                    if (Mathf.Abs(changeNormalized.x) < Mathf.Abs(changeNormalized.y))
                    {
                        if (change.y < -flickDistance)
                        {
                            player.OnInputFlick(side2, Direction.DOWN);
                            rightFlick = false;
                        }
                        if (change.y > flickDistance)
                        {
                            player.OnInputFlick(side2, Direction.UP);
                            rightFlick = false;
                        }
                    }
                    else if (Mathf.Abs(change.x) > Mathf.Abs(change.y))
                    {
                        if (change.x < -flickDistance)
                        {
                            player.OnInputFlick(side2, Direction.LEFT);
                            rightFlick = false;
                        }
                        if (change.x > flickDistance)
                        {
                            player.OnInputFlick(side2, Direction.RIGHT);
                            rightFlick = false;
                        }
                    }
                }
			}
			if ((touch.phase.Equals (TouchPhase.Ended) || touch.phase.Equals (TouchPhase.Canceled)) && touchIDRight == touch.fingerId) {
				touchIDRight = -1;
                rightFlick = false;
                player.OnInputUp (side2, touch.position);
			}
		}

	}

	/// <summary>
	/// Clears finger ownership and flick flags so the next touch on either side is taken as a new
	/// press; no up event is sent to the player.
	/// </summary>
	public void ResetInput()
	{
		rightFlick = false;
		leftFlick = false;
		touchIDLeft = -1;
		touchIDRight = -1;
	}

	void OnApplicationFocus(bool focus)
	{
		// Without this, a finger lifted while the app was unfocused could leave its id set and
		// block new presses on that side.
		if (!focus)
			ResetInput ();
	}

	public enum Side {NULL, LEFT, RIGHT};
	public enum	Direction {LEFT, RIGHT, UP, DOWN};
}
