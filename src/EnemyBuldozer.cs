/*
 * Tank with two removable armor pieces: OnEnable reactivates both and restores the top collider's
 * layer captured in Awake, while DestroyArmor hides whichever armor matches the given body, and
 * removing the top one also moves planeColliderTop onto the ENEMY layer.
 */
using UnityEngine;

public class EnemyBuldozer : EnemyTank
{
    public Transform frontArmorParent;
    public Transform topArmorParent;
    public Collider2D planeColliderTop;
    private int planeColliderTopLayer;
    
    protected override void Awake ()
    {
        base.Awake ();
        // Captured once so OnEnable can undo the layer change DestroyArmor makes.
        planeColliderTopLayer = planeColliderTop.gameObject.layer;
    }

    protected override void OnEnable ()
    {
        base.OnEnable(); 
        frontArmorParent.gameObject.SetActive(true);
        topArmorParent.gameObject.SetActive(true);
        planeColliderTop.gameObject.layer = planeColliderTopLayer;
    }

    public void DestroyArmor (Rigidbody2D armorBody)
    {
        // Matched by transform identity; a body belonging to neither armor changes nothing.
        if (frontArmorParent == armorBody.transform)
        {
            frontArmorParent.gameObject.SetActive (false);
        }

        if (topArmorParent == armorBody.transform)
        {
            topArmorParent.gameObject.SetActive (false);
            planeColliderTop.gameObject.layer = LayerMask.NameToLayer ("ENEMY");
        }
    }
}
