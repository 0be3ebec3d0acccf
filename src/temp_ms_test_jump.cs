/*
 * Keyboard test rig for a 2D body. Z and C apply jump and dash impulses and fire the matching
 * fxControllerTank effects, and Alpha3 triggers its forcefield. Tab cycles which WeaponController
 * child is active, and Space fires a projectile from that weapon.
 */
using UnityEngine;

public class temp_ms_test_jump : MonoBehaviour
{
    [Header("Base Parameters")]
    public bool useCenterOfMass;
    public Vector2 centerOfMass;

    [Space(10)]
    [Header("Weapons")]
    public GameObject WeaponController;
    /// <summary>
    /// Index of the active WeaponController child; it starts at 0.
    /// </summary>
    int currentWeapon;
    fxControllerTank fxController;

    Rigidbody2D rb;
    string weaponBulletSpawnerName = "bullet_spawner";

    [Space(10)]
    [Header("Jump Parameters")]
    public Vector2 jumpDirection = Vector2.up;
    public float jumpStrength = 10;


    [Space(10)]
    [Header("Dash Parameters")]
    public Vector2 dashDirection = Vector2.right;
    public float dashStrength = 10;



    // Use this for initialization
    void Start()
    {
        rb = GetComponentInChildren<Rigidbody2D>();
        fxController = GetComponent<fxControllerTank>();

        if (useCenterOfMass)
        {
            rb.centerOfMass = centerOfMass;
        }

        //deactivate all weapons
        for (int i = 0; i < WeaponController.transform.childCount; i++)
        {
            // Each pass turns child i off and the current weapon back on, so only that weapon is
            // left active.
            WeaponController.transform.GetChild(i).gameObject.SetActive(false);
            WeaponController.transform.GetChild(currentWeapon).gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {


        // Action Controls
        if (Input.GetKeyDown(KeyCode.Z))
        {
            rb.AddForce(jumpDirection * jumpStrength, ForceMode2D.Impulse);
            fxController.jump();
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            rb.AddForce(dashDirection * dashStrength, ForceMode2D.Impulse);
            fxController.dash();
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            fxController.forcefield();
        }

        if (Input.GetKeyDown(KeyCode.Tab))
        {
            currentWeapon++;
            // Wraps past the last child: with 3 children, index 2 becomes 3 and Repeat gives 0.
            currentWeapon = (int)Mathf.Repeat(currentWeapon, WeaponController.transform.childCount);
            for (int i = 0; i < WeaponController.transform.childCount; i++)
            {
                WeaponController.transform.GetChild(i).gameObject.SetActive(false);
                WeaponController.transform.GetChild(currentWeapon).gameObject.SetActive(true);
            }
        }


        if (Input.GetKeyDown(KeyCode.Space))
        {
            float cannonForce = 50;


            // The active weapon needs a child named bullet_spawner; Find returns null otherwise
            // and this line throws.
            GameObject launchPoint = WeaponController.transform.GetChild(currentWeapon).Find(weaponBulletSpawnerName).gameObject;
            GameObject ballProjectile = Instantiate(fxController.massFXPrefabProjectile, launchPoint.transform.position, launchPoint.transform.rotation);
            // The projectile gets a new Rigidbody2D, then an impulse of 50 along the spawner's
            // local right.
            Rigidbody2D bulletRb = ballProjectile.AddComponent<Rigidbody2D>();
            bulletRb.AddRelativeForce(Vector2.right * cannonForce, ForceMode2D.Impulse);
        }
    }
}
