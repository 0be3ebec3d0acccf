using UnityEngine;

public class DestroyableObject : MonoBehaviour
{
    [HideInInspector]
    public KillStreak.KilledBy hitBy;
    public float HP = 1;

	[HideInInspector] public float killedBulletFireTime = -1f; // Referenz für Kill Streak

	public virtual void TakeDamage()
    {
        TakeDamage(1);
    }

    public virtual void TakeDamage(float damage)
    {
        HP -= damage;
        if(HP <= 0)
        {
            Die();
        }
    }

    public virtual bool Die()
    {
        GameObject.DestroyObject(gameObject);
        return true;
    }

    public virtual bool Die(float delay)
    {
        GameObject.DestroyObject(gameObject, delay);
        return true;
    }
}
