/*
 * The single player instance, damageable under the "player" alignment. Damage lowers health to no
 * less than zero and refreshes the first health bar found among its children; this code never
 * destroys the player.
 */
using Core.Health;
using UnityEngine;

namespace ZALVETIX.Common.GameObjects
{
    public class Player : Singleton<Player>, IDamageable
    {
        public float maxHealth = 100;
        public float currentHealth = 100;
        public IAlignmentProvider alignmentProvider = new Alignment("player");

        public IAlignmentProvider GetAlignment()
        {
            return alignmentProvider;
        }

        public void Damage(float amount)
        {
            currentHealth = Mathf.Max(0, currentHealth - amount);
            SimpleHealthBar healthBar = GetComponentInChildren<SimpleHealthBar>();
            if (healthBar != null)
            {
                healthBar.UpdateBar(currentHealth, maxHealth);
            }
        }
    }
}
