/*
 * Moves a fired projectile in a straight line and damages the first damageable object it touches
 * that its alignment may harm. Create places and aims it and sets its effects and alignment. Fire
 * then plays the spawn effect and starts movement; before Fire, Update does nothing. The
 * projectile is destroyed on a harmful hit or once lifeSpan seconds have passed since firing.
 */
using Core.Health;
using UnityEngine;

namespace ZALVETIX.Common.GameObjects
{
    public class Projectile : MonoBehaviour
    {
        public float projectileSpeed = 10;
        public float damageValue = 10;
        public float lifeSpan = 5;
        private Vector3 direction;
        private GameObject spawnEffect;
        private GameObject hitEffect;
        private IAlignmentProvider alignment;
        private bool fired;
        private float fireTime;

        public void SetSpawnEffect(GameObject effect)
        {
            spawnEffect = effect;
        }

        public void SetHitEffect(GameObject effect)
        {
            hitEffect = effect;
        }

        public void Create(Vector3 spawnPoint, Vector3 fireDirection, GameObject spawnEffect, GameObject hitEffect, IAlignmentProvider alignment)
        {
            transform.position = spawnPoint;
            transform.rotation = Quaternion.LookRotation(fireDirection);
            // Normalised so that speed alone sets the distance per second: a direction of (0,0,2)
            // at speed 10 moves 10 units a second, not 20.
            direction = fireDirection.normalized;
            this.spawnEffect = spawnEffect;
            this.hitEffect = hitEffect;
            this.alignment = alignment;
        }

        public void Fire()
        {
            SpawnEffect(spawnEffect);
            fired = true;
            fireTime = Time.time;
        }

        void Update()
        {
            if (!fired)
            {
                return;
            }
            transform.position += direction * projectileSpeed * Time.deltaTime;
            if (Time.time - fireTime >= lifeSpan)
            {
                Destroy(gameObject);
            }
        }

        void OnTriggerEnter(Collider other)
        {
            Hit(other.gameObject);
        }

        void OnCollisionEnter(Collision collision)
        {
            Hit(collision.gameObject);
        }

        private void Hit(GameObject other)
        {
            IDamageable target = other.GetComponentInParent<IDamageable>();
            // Objects with no IDamageable in their parents, and objects the alignment may not
            // harm, are passed through, and the projectile keeps flying. Create must run before
            // any hit so that the alignment is set.
            if (target == null || !alignment.CanHarm(target.GetAlignment()))
            {
                return;
            }
            target.Damage(damageValue);
            SpawnEffect(hitEffect);
            Destroy(gameObject);
        }

        private void SpawnEffect(GameObject effect)
        {
            if (effect != null)
            {
                Instantiate(effect, transform.position, Quaternion.identity);
            }
        }
    }
}
