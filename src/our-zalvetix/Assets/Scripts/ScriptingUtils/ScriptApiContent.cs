/*
 * Static helpers that scripts call to build and configure scene content: they assign materials and
 * script components, set up player and enemy health, create colliders and spawn prefabs. Prefabs,
 * materials, effects and script types are all looked up through ContentPrefabs.Instance. The
 * player is found by searching under the main camera, so the player-related calls expect a Player
 * parented there, as SetPlayerHealth arranges. Projectiles follow a create, configure, fire
 * sequence: Lightning, Fireball and Bullet build an unfired projectile, the Projectile setters
 * adjust it, and Fire launches it, while FireProjectile does creation and firing in one call.
 */
using System;
using System.Linq;
using Assets;
using ZALVETIX.Common.GameObjects;
using Core.Health;
using Core.Utilities;
using UnityEngine;

namespace ZALVETIX.Common.Scripting.API
{
    public class ScriptApiContent
    {
        /// <summary>
        /// Requires a Renderer on obj. Assigning Renderer.material gives this renderer its own
        /// material instance rather than editing a shared one.
        /// </summary>
        public static void Material(GameObject obj, String name)
        {
            Material material = ContentPrefabs.Instance.MaterialByName(name);
            obj.GetComponent<Renderer>().material = material;
        }

        /// <summary>
        /// Adds a new component of the named type on every call, so calling it twice with the same
        /// name attaches two instances.
        /// </summary>
        public static Component CustomScript(GameObject obj, String name)
        {
            Type type = ContentPrefabs.Instance.ScriptByName(name);
            return obj.AddComponent(type);
        }

        public static void EnableUi(bool enable)
        {
            // Passing true includes inactive objects, so calling with enable true can bring back
            // UI that was hidden earlier. The call toggles the GameObject of every RectTransform
            // in the scene, at every nesting depth.
            RectTransform[] rectTransforms = UnityEngine.Object.FindObjectsOfType<RectTransform>(true);
            foreach (RectTransform rectTransform in rectTransforms)
            {
                rectTransform.gameObject.SetActive(enable);
            }
        }

        public static void IncreaseScore(float amount)
        {
            Score.Instance.IncreaseScore(amount);
        }

        public static void CreatePlayer()
        {
            ContentPrefabs.Instance.CreatePlayer();
        }

        /// <summary>
        /// Instantiates a fresh Player prefab on every call and parents it to the main camera so it
        /// moves with the view. It does not check for an existing Player the way SetPlayerHealth
        /// does.
        /// </summary>
        public static void CameraSetup()
        {
            GameObject camera = Camera.main.gameObject;
            GameObject player = UnityEngine.Object.Instantiate(ContentPrefabs.Instance.Player);
            player.transform.parent = camera.transform;
        }

        public static void ShowUIElement(Player player, String elementName, bool show)
        {
            if (player == null) { return; }
            Transform playerTransform = player.transform;
            if (playerTransform == null) { return; }
            // Searches inactive descendants too, as well as the player's own object, and takes the
            // first exact name match. If no name matches, the call does nothing.
            RectTransform uiElement = playerTransform.GetComponentsInChildren<RectTransform>(true).FirstOrDefault(tr => tr.gameObject.name == elementName);
            if (uiElement == null) { return; }
            GameObject uiGameObject = uiElement.gameObject;
            if (uiGameObject == null) { return; }
            uiGameObject.SetActive(show);
        }

        /// <summary>
        /// Reuses the Player already under the main camera, or creates one if there is none. Both
        /// max and current health are set, so the player starts full: 100 gives 100/100.
        /// </summary>
        public static void SetPlayerHealth(float maxHealth)
        {
            GameObject cam = Camera.main.gameObject;
            Player existing = cam.GetComponentInChildren<Player>();
            GameObject go = existing != null ? existing.gameObject : ContentPrefabs.Instance.CreatePlayer();
            // Reparenting a newly created player under the camera lets later lookups through the
            // camera, such as GetPlayerHealth and GetPlayer, find it.
            go.transform.parent = cam.transform;
            Player player = go.GetComponent<Player>();
            player.maxHealth = maxHealth;
            player.currentHealth = maxHealth;
        }

        /// <summary>
        /// Requires a Player under the main camera; the result is read directly with no null check.
        /// </summary>
        public static float GetPlayerHealth()
        {
            GameObject cam = Camera.main.gameObject;
            Player player = cam.GetComponentInChildren<Player>();
            return player.currentHealth;
        }

        /// <summary>
        /// Adds a Rigidbody and an Enemy only when they are missing, so repeated calls don't stack
        /// components. Gravity is turned off so the object stays where it is placed.
        /// </summary>
        public static void Enemy(GameObject obj)
        {
            var rb = obj.GetComponent<Rigidbody>();
            if (rb == null)
            {
                rb = obj.AddComponent<Rigidbody>();
            }
            rb.useGravity = false;
            var enemy = obj.GetComponent<Enemy>();
            if (enemy == null) { enemy = obj.AddComponent<Enemy>(); }
        }

        public static void SetEnemyHealth(GameObject obj, float maxHealth)
        {
            var rb = obj.GetComponent<Rigidbody>();
            if (rb == null)
            {
                rb = obj.AddComponent<Rigidbody>();
            }
            rb.useGravity = false;
            var enemy = obj.GetComponent<Enemy>();
            if (enemy == null) { enemy = obj.AddComponent<Enemy>(); }

            // Each call instantiates another health bar under the enemy. enemy.healthBar ends up
            // referring to the newest one.
            GameObject go = UnityEngine.Object.Instantiate(ContentPrefabs.Instance.HealthBar);
            go.transform.parent = enemy.transform;
            go.transform.localPosition = Vector3.zero;

            // Points the bar's RectLookAtTarget at the main camera.
            go.GetComponentInChildren<RectLookAtTarget>().target = Camera.main.gameObject;

            enemy.healthBar = go.GetComponentInChildren<SimpleHealthBar>();

            enemy.maxHealth = maxHealth;
            enemy.currentHealth = maxHealth;
        }

        /// <summary>
        /// Requires an Enemy on obj or its children. The reference is cleared before the null
        /// check, so the enemy drops its bar even when none exists.
        /// </summary>
        public static void DisableEnemyHealthDisplay(GameObject obj)
        {
            Enemy enemy = obj.GetComponentInChildren<Enemy>();
            SimpleHealthBar healthBar = enemy.healthBar;
            enemy.healthBar = null;
            if (healthBar == null) { return; }
            // Destroys the GameObject of the nearest Health found from the bar upward, including
            // the bar itself. This removes that object together with everything beneath it.
            UnityEngine.Object.Destroy(healthBar.GetComponentInParent<Health>(true).gameObject);
        }

        /// <summary>
        /// The Player is resolved once, now, and captured by the attack callback. A player created
        /// or replaced later is not the one damaged. Each call adds another MoveTowardsTarget.
        /// </summary>
        public static void AttackPlayer(GameObject obj, float damage, float attackSpeed, float movementSpeed)
        {
            Player player = Camera.main.transform.GetComponentInChildren<Player>();
            var enemy = obj.AddComponent<MoveTowardsTarget>();
            enemy.attackSpeedMultiplier = attackSpeed;
            enemy.movementMultiplier = movementSpeed;
            // The chaser turns at 90 degrees per second toward the camera.
            enemy.degreesPerSecond = 90;
            enemy.target = Camera.main.gameObject;
            enemy.SetOnAttack(() =>
            {
                player.Damage(damage);
            });
        }

        /// <summary>
        /// Does nothing if no Health is in obj's hierarchy. The coordinates are local to the health
        /// object's parent.
        /// </summary>
        public static void SetEnemyHealthPosition(GameObject obj, float x, float y, float z)
        {
            Health health = obj.transform.GetComponentInChildren<Health>();
            if (health == null) { return; }
            health.transform.localPosition = new Vector3(x, y, z);
        }

        /// <summary>
        /// Same lookup as SetEnemyHealthPosition; the scale is local to the parent.
        /// </summary>
        public static void SetEnemyHealthScale(GameObject obj, float x, float y, float z)
        {
            Health health = obj.transform.GetComponentInChildren<Health>();
            if (health == null) { return; }
            health.transform.localScale = new Vector3(x, y, z);

        }

        /// <summary>
        /// Requires an Enemy on obj or its children.
        /// </summary>
        public static void SetEnemyOnDeathEffect(GameObject obj, String effect)
        {
            Enemy enemy = obj.GetComponentInChildren<Enemy>();
            enemy.onDeathEffect = EffectByName(effect);
        }

        /// <summary>
        /// Requires an Enemy on obj or its children.
        /// </summary>
        public static float GetEnemyHealth(GameObject obj)
        {
            return obj.GetComponentInChildren<Enemy>().currentHealth;
        }

        /// <summary>
        /// Always adds a new DestructableObject, unlike Enemy's add-if-missing check. Health starts
        /// full, so 50 gives 50/50.
        /// </summary>
        public static DestructableObject DestructableObject(GameObject obj, float health)
        {
            var rb = obj.GetComponent<Rigidbody>();
            if (rb == null)
            {
                rb = obj.AddComponent<Rigidbody>();
            }

            rb.useGravity = false;
            var script = obj.AddComponent<DestructableObject>();
            script.maxHealth = health;
            script.currentHealth = health;
            return script;
        }

        /// <summary>
        /// The new collider object has no parent and sits at the world origin. center and size are
        /// in that object's local space.
        /// </summary>
        public static GameObject BoxCollider(float centerX, float centerY, float centerZ, float sizeX, float sizeY, float sizeZ, bool isTrigger)
        {
            GameObject newCollider = new GameObject("Collider..");
            BoxCollider trigger = newCollider.AddComponent<BoxCollider>();
            trigger.isTrigger = isTrigger;
            trigger.center = new Vector3(centerX, centerY, centerZ);
            trigger.size = new Vector3(sizeX, sizeY, sizeZ);
            return newCollider;
        }

        /// <summary>
        /// Returns null when no Player is under the main camera.
        /// </summary>
        public static Player GetPlayer()
        {
            var main = Camera.main.gameObject;
            var player = main.GetComponentInChildren<Player>();
            return player;
        }

        public static GameObject Zombie()
        {
            GameObject zombie = UnityEngine.Object.Instantiate(ContentPrefabs.Instance.Zombie);
            return zombie;
        }

        public static GameObject Drone()
        {
            GameObject drone = UnityEngine.Object.Instantiate(ContentPrefabs.Instance.Drone);
            return drone;
        }

        /// <summary>
        /// Creates the projectile at the interaction position facing forward, aligned with
        /// Player.Instance, but does not fire it. Callers configure it and then call Fire.
        /// </summary>
        public static GameObject Lightning()
        {
            return CreateProjectile(ScriptApi.OurInteractionPosition(),
                                    ScriptApi.Forward(),
                                    ContentPrefabs.Instance.ProjectileLighteningBolt,
                                    ContentPrefabs.Instance.EffectFlare,
                                    ContentPrefabs.Instance.EffectExplosion,
                                    Player.Instance.alignmentProvider);
        }

        public static GameObject Fireball()
        {
            return CreateProjectile(ScriptApi.OurInteractionPosition(),
                                    ScriptApi.Forward(),
                                    ContentPrefabs.Instance.ProjectileFireball,
                                    ContentPrefabs.Instance.EffectFlare,
                                    ContentPrefabs.Instance.EffectSmoke,
                                    Player.Instance.alignmentProvider);
            
        }

        /// <summary>
        /// Uses the flare effect for both spawn and hit.
        /// </summary>
        public static GameObject Bullet()
        {
            return CreateProjectile(ScriptApi.OurInteractionPosition(),
                                    ScriptApi.Forward(),
                                    ContentPrefabs.Instance.ProjectileBullet,
                                    ContentPrefabs.Instance.EffectFlare,
                                    ContentPrefabs.Instance.EffectFlare,
                                    Player.Instance.alignmentProvider);
            
        }

        public static GameObject EffectByName(String effectName)
        {
            return ContentPrefabs.Instance.EffectByName(effectName);
        }

        /// <summary>
        /// The projectile argument must not be null here, unlike the setters below. An object
        /// without a Projectile is ignored.
        /// </summary>
        public static void SpawnEffect(GameObject projectile, string name)
        {

            Projectile projectileObject = projectile.GetComponent<Projectile>();
            if (projectileObject != null)
            {
                GameObject spawnEffectObject = ContentPrefabs.Instance.EffectByName(name);
                projectileObject.SetSpawnEffect(spawnEffectObject);
            }
        }

        public static void HitEffect(GameObject projectile, string name)
        {
            Projectile projectileObject = projectile.GetComponent<Projectile>();
            if (projectileObject != null)
            {
                GameObject hitEffectObject = ContentPrefabs.Instance.EffectByName(name);
                projectileObject.SetHitEffect(hitEffectObject);
            }
        }

        /// <summary>
        /// This setter and the others below accept a null object or one without a Projectile and do
        /// nothing in that case.
        /// </summary>
        public static void ProjectileSpeed(GameObject projectile, float speed)
        {
            Projectile projectileObject = projectile?.GetComponent<Projectile>();
            if (projectileObject != null)
            {
                projectileObject.projectileSpeed = speed;
            }

        }

        public static void ProjectileDamage(GameObject projectile, float damage)
        {
            Projectile projectileObject = projectile?.GetComponent<Projectile>();
            if (projectileObject != null)
            {
                projectileObject.damageValue = damage;
            }
        }

        public static void ProjectileLifespan(GameObject projectile, float lifespanSeconds)
        {
            Projectile projectileObject = projectile?.GetComponent<Projectile>();
            if (projectileObject != null)
            {
                projectileObject.lifeSpan = lifespanSeconds;
            }
        }

        public static void Fire(GameObject projectile)
        {
            Projectile projectileObject = projectile?.GetComponent<Projectile>();
            if (projectileObject == null) { return; }

            projectileObject.Fire();
        }

        /// <summary>
        /// The prefab must carry a Projectile component. The result is configured but not yet
        /// moving until Fire is called.
        /// </summary>
        public static GameObject CreateProjectile(UnityEngine.Vector3 spawnPoint, UnityEngine.Vector3 fireDirection, GameObject projectilePrefab, GameObject spawnEffect, GameObject hitEffect, IAlignmentProvider alignmentProvider)
        {
            GameObject go = UnityEngine.Object.Instantiate(projectilePrefab);
            Projectile projectileObject = go.GetComponent<Projectile>();
            projectileObject.Create(spawnPoint, fireDirection, spawnEffect, hitEffect, alignmentProvider);
            return go;
        }

        /// <summary>
        /// Same as CreateProjectile, but launches the projectile immediately.
        /// </summary>
        public static GameObject FireProjectile(UnityEngine.Vector3 spawnPoint, UnityEngine.Vector3 fireDirection, GameObject projectilePrefab, GameObject spawnEffect, GameObject hitEffect, IAlignmentProvider alignmentProvider)
        {
            GameObject go = UnityEngine.Object.Instantiate(projectilePrefab);
            Projectile projectileObject = go.GetComponent<Projectile>();
            projectileObject.Create(spawnPoint, fireDirection, spawnEffect, hitEffect, alignmentProvider);
            projectileObject.Fire();
            return go;
        }
        
    }
}
