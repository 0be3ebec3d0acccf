/*
 * Helicopter enemy carrying a bomb on a joint. Awake records the bomb's parent, local position and
 * rotation and clears its slot in the base class's rigidBodies array; OnEnable restores those
 * values so a reused instance starts with the bomb attached again. While attacking, Update calls
 * Attack, which releases the bomb once the player's horizontal gap falls within a threshold taken
 * from the player's x velocity. A looping rotor sound is attached on enable, restarted in Update
 * if it stops, and stopped on death or disable.
 */
using UnityEngine;

public class EnemyHeli : Enemy
{
    public Joint2D BombJoint;

    private Rigidbody2D			bombBody;
    private bool				bombSpawned = false;
    private Rigidbody2D			playerRigidbody;
    /// <summary>
    /// Used only as a divisor in the release threshold, not as a physics gravity scale.
    /// </summary>
    private float				bombGravity = 2;
    private AudioSource			audioSource;
    private Transform			bombStartingParent;
    private Vector3				bombStartingLocalPosition;
    private Quaternion			bombStartingRotation;

    protected override void Awake()
    {
        base.Awake();
        bombBody = BombJoint.GetComponent<Rigidbody2D> ();

        this.bombStartingParent = this.bombBody.transform.parent;
        this.bombStartingLocalPosition = this.bombBody.transform.localPosition;
        this.bombStartingRotation = this.bombBody.transform.localRotation;

        // Remove bomb body from rigidbodies list so it will not be destroyed with the enemy
        int index = System.Array.IndexOf<Rigidbody2D> (rigidBodies, bombBody);
        // The bomb's body must be in rigidBodies, since IndexOf returns -1 otherwise and this
        // write would throw.
        rigidBodies [index] = null;
    }

    protected override void OnEnable ()
    {
        base.OnEnable ();

        if (audioSource == null)
        {
            audioSource = AudioManager.AttachSound (transform, "enemy_helicopter", AudioType.LoopingSoundEffect); 
        }

        bombSpawned = false;
        // Undo the unparenting and joint disabling done in Attack.
        this.bombBody.transform.parent = this.bombStartingParent;
        this.bombBody.transform.localPosition = this.bombStartingLocalPosition;
        this.bombBody.transform.localRotation = this.bombStartingRotation;
        this.bombBody.isKinematic = false;
        BombJoint.enabled = true;
        BombJoint.gameObject.SetActive (true);
    }

    public override void Attack ()
    {
        if (enemyManager.player == null || destroyed || bombSpawned)
        {
            return;
        }

        if (BombJoint != null && !bombSpawned)
        {
            if (playerRigidbody == null)
            {
                playerRigidbody = enemyManager.player.GetComponent<Rigidbody2D> ();
            }

            // Threshold is velocity.x / 2 * 1.4; e.g. a player moving right at 10 units/s triggers
            // release within 7 units of the bomb.
            if (Mathf.Abs(enemyManager.player.transform.position.x - BombJoint.transform.position.x) <= ((playerRigidbody.velocity.x / bombGravity) * 1.4f))
            {
                BombJoint.enabled = false;
                // Unparenting lets the bomb fall on its own; bombSpawned blocks further releases
                // until the next OnEnable.
                BombJoint.transform.SetParent (null);
                bombSpawned = true;

                AudioManager.PlaySound (transform.position, "enemy_helicopter_bomb", looping: false);
            }
        }
    }

    protected override void Update() {
        base.Update (); 

        if (audioSource != null)
        {
            // Restarts the loop if it was stopped while the component is still active.
            if (audioSource.isPlaying == false && audioSource.isActiveAndEnabled == true)
            {
                audioSource.Play();
            }
        }

        if (this.attack)
        {
            this.Attack();
        }
    }

    public override bool Die ()
    {
        if (audioSource != null)
        {
            audioSource.Stop (); 
        }

        return base.Die ();
    }

    public void OnDisable () 
    { 
        if (audioSource != null)
        {
            audioSource.Stop ();
            // Dropping the reference makes the next OnEnable attach a fresh sound source.
            audioSource = null;
        }
    } 
}
