/*
 * Damageable object with no alignment that loses health per hit and destroys its GameObject once
 * health reaches zero.
 */
using UnityEngine;

namespace Core.Health
{
    public class DestructableObject : MonoBehaviour, IDamageable
    {
        public float maxHealth = 100;
        public float currentHealth = 100;

        public IAlignmentProvider GetAlignment()
        {
            // A null alignment is not an Alignment, so Alignment.CanHarm returns true against it.
            return null;
        }

        public void Damage(float amount)
        {
            currentHealth -= amount;
            if (currentHealth <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
