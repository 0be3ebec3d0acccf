/*
 * Tank whose wheels are driven by a hinge motor and which poisons the screen near the player.
 * FixedUpdate sets a target wheel speed by distance, and once the tank has come within 16 units
 * ahead of the player it ramps the motor toward that target and writes it to each hinge joint
 * tagged Wheel. While the tank stays in that range it calls the camera's PoisonImageEffect every
 * physics step. OnEnable restores and restarts the fume particles and the looping sound; Die
 * detaches and stops the fumes.
 */
using UnityEngine;

public class EnemyPoisonTank : Enemy 
{
   [SerializeField]     private ParticleSystem	fxFumes;
   private float		targetSpeed = 1000f;
   private Transform	fumesParent;
   private Vector3		fumesLocalPosition;
   private bool			attacked = false;
   private JointMotor2D motor;
   private float		currentSpeed;
   private AudioSource	audioSource;
   private PoisonImageEffect poisonIE;
   private HingeJoint2D[]	hingeJoints;


   protected override void Awake()
   {
      base.Awake();

      motor = new JointMotor2D();
      motor.maxMotorTorque = 10000f;
      // Requires CameraScript.Instance to exist and carry a PoisonImageEffect when the tank wakes.
      poisonIE = CameraScript.Instance.GetComponent<PoisonImageEffect>();

      // Collected once; only those on GameObjects tagged Wheel receive the motor.
      this.hingeJoints = this.GetComponentsInChildren<HingeJoint2D>();

      this.fumesParent = this.fxFumes.transform.parent;
      this.fumesLocalPosition = this.fxFumes.transform.localPosition;
   }

   protected override void OnEnable()
   {
      base.OnEnable();

      if (audioSource == null)
      {
         audioSource = AudioManager.AttachSound (transform, "enemy_poison_tank", AudioType.LoopingSoundEffect);
      }
      // Played on every enable, including a source kept from an earlier activation.
      audioSource.Play();

      this.attacked = false;
      this.currentSpeed = 0f;

      this.motor.maxMotorTorque = 10000f;
      this.fxFumes.transform.parent = this.fumesParent;
      this.fxFumes.transform.localPosition = this.fumesLocalPosition;
      this.fxFumes.Play();
   }

   public void FixedUpdate()
   {
      if (!attack || enemyManager.player == null || destroyed)
      {
         return;
      }
      // Distances are tank x minus player x, so positive means the tank is ahead.
      if (transform.position.x - enemyManager.player.transform.position.x <= 14f)
      {
         // seeing player - fast
         targetSpeed = 1500f;
      }
      else
      {
         // normal speed
         targetSpeed = 1000f;
      }

      //accelerate when seeing player
      if (attacked)
      {
         // Speeds up by 50 per step but slows by 5% per step; e.g. 1500 toward a 1000 target goes
         // 1425, 1354, and so on.
         if (this.currentSpeed < targetSpeed)
         {
            this.currentSpeed += 50f;
         }
         else if (this.currentSpeed > targetSpeed)
         {
            this.currentSpeed *= 0.95f;
         }

         this.motor.motorSpeed = this.currentSpeed;
         foreach (var item in this.hingeJoints)
         {
            if (item.gameObject.CompareTag("Wheel"))
            {
               // JointMotor2D is a struct, so each hinge gets a copy carrying the new speed.
               item.motor = this.motor;
            }
         }
      }

      //attack
      if (transform.position.x - enemyManager.player.transform.position.x <= 16f && (transform.position.x - enemyManager.player.transform.position.x) > 0)
      {
         // attacked stays true until OnEnable, so the wheels keep being driven after the player
         // passes.
         attacked = true;
         // Must be repeated: PoisonImageEffect clears its flag every Update, so the effect fades
         // once these calls stop.
         this.poisonIE.StartEffect();
      }
   }

   public override bool Die()
   {
      if (audioSource)
      {
         audioSource.Stop ();
      }

      // Unparented so the fumes are not carried along with the dying tank; OnEnable reattaches
      // them.
      this.fxFumes.transform.parent = null;
      this.fxFumes.Stop();

      return base.Die();
   }

}
