/*
 * Helicopter that bobs vertically around a height range fixed in Initialize. FixedUpdate advances
 * a time value and moves the rigidbody to a sine-based height while keeping its x, unless
 * hitByMassEffect is set. A looping rotor sound is attached on enable, restarted in Update if it
 * stops, and stopped on death or disable.
 */
using UnityEngine;

public class EnemyMovingHeli : Enemy
{
    private float minHeight;
    private float maxHeight;
    private float time;
    private Vector2 pos;
    private AudioSource audioSource;

    protected override void Awake() {
        base.Awake();
    }

    protected override void OnEnable ()
    {
        base.OnEnable ();

        if (audioSource == null)
        {
            audioSource = AudioManager.AttachSound (transform, "enemy_helicopter", AudioType.LoopingSoundEffect); 
        }
    }

    public override void Initialize (EnemyManager manager, EnemyManager.EnemyType type)
    {
        base.Initialize (manager, type);
        minHeight = transform.position.y;

        // Looks up to 30 units for a CEILING-layer collider to cap the bob height.
        RaycastHit2D hit = Physics2D.Raycast (transform.position, Vector2.up, 30f, 1<<LayerMask.NameToLayer("CEILING"));
        if (hit.transform != null)
        {
            // Top is 4 units up or 1.5 below the ceiling, whichever is lower; e.g. minHeight 2
            // with a ceiling at 5 gives 3.5.
            maxHeight = Mathf.Min (minHeight + 4f, hit.point.y - 1.5f);
        } 
        else
        {
            maxHeight = minHeight + 4f;
        }

        if (maxHeight < minHeight)
        {
            // A ceiling closer than 1.5 units would put the top below the start, so the range is
            // clamped to zero.
            maxHeight = minHeight;
        }
    }

    protected override void Update() {
        base.Update();

        if (audioSource != null)
        {
            if (audioSource.isPlaying == false && audioSource.isActiveAndEnabled == true)
            {
                audioSource.Play();
            }
        }

        if (destroyed || !attack)
        {
            return;
        }
    }

    void FixedUpdate()
    {
        if (!hitByMassEffect)
        {
            // time grows by 1/1.5 per second, so the sine completes one cycle every 3 s.
            time += Time.fixedDeltaTime / 1.5f;
            pos.x = TankRigidbody.position.x;
            // sin/2 spans -0.5..0.5, so it dips below minHeight as far as it rises above; e.g. min
            // 2, max 6 gives y from 0 to 4.
            pos.y = (Mathf.Sin (time * Mathf.PI) / 2f) * (maxHeight - minHeight) + minHeight;
            TankRigidbody.MovePosition (pos);
        }
    }

    public override bool Die () {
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
            audioSource = null;
        }
    } 
}
