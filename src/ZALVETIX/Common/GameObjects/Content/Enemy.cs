/*
 * A damageable object with the "enemy" alignment. Damage lowers health, floored at zero, and
 * updates an optional health bar. At zero health it spawns an optional death effect and destroys
 * the object.
 */
using Core.Health;
using UnityEngine;

namespace ZALVETIX.Common.GameObjects
{
    public class Enemy : MonoBehaviour, IDamageable
    {
        public float maxHealth = 100;
        public float currentHealth = 100;
        public SimpleHealthBar healthBar;
        public GameObject onDeathEffect;
        public IAlignmentProvider alignmentProvider = new Alignment("enemy");

        public IAlignmentProvider GetAlignment()
        {
            return alignmentProvider;
        }

        public void Damage(float amount)
        {
            // Example: 30 health taking 50 damage gives 0, not -20, so the bar never shows a
            // negative value.
            currentHealth = Mathf.Max(0, currentHealth - amount);
            if (healthBar != null)
            {
                healthBar.UpdateBar(currentHealth, maxHealth);
            }
            if (currentHealth > 0)
            {
                return;
            }
            if (onDeathEffect != null)
            {
                Instantiate(onDeathEffect, transform.position, Quaternion.identity);
            }
            Destroy(gameObject);
        }
    }
}
