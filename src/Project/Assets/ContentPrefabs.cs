/*
 * Holds prefab and material references on a singleton component and resolves effects, materials
 * and script types from loose text names. Awake fills the name tables and synonym tables from the
 * assigned fields, so the lookups need Awake to have run first. All three lookups share one
 * generic resolver that tries an exact key before falling back to the nearest string among every
 * key and synonym. CreatePlayer instantiates the player prefab and lets its own canvas and camera
 * take over from the scene's existing ones.
 */
using Assets._Project.Scripts.Common.UI;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Scripts.Common.Utility;
using ZALVETIX.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets
{
    public class ContentPrefabs : Singleton<ContentPrefabs>
    {
        //Prefabs
        public GameObject ProjectileBullet;

        public GameObject ProjectileFireball;

        public GameObject ProjectileLighteningBolt;

        public GameObject EffectExplosion;

        public GameObject EffectFlare;

        public GameObject EffectSmoke;

        public GameObject Player;

        public GameObject HealthBar;

        public GameObject Zombie;

        public GameObject Drone;

        //Materials
        public Material MaterialShield;

        /// <summary>
        /// Maps canonical effect names to the assigned prefabs; "none" maps to null, so a name
        /// resolving to it yields no effect.
        /// </summary>
        Dictionary<string, GameObject> effectsByName;

        /// <summary>
        /// Alternate spellings per canonical effect name; a synonym only resolves if its key also
        /// exists in effectsByName, and smoke has no entry here.
        /// </summary>
        Dictionary<string, string[]> effectSynonyms;

        Dictionary<string, Material> materialsByName;

        Dictionary<string, string[]> materialSynonyms;




        Dictionary<string, Type> scriptsByName;

        Dictionary<string, string[]> scriptSynonyms;

        private readonly Type behaviourSpaceInvadersAi = typeof(SpaceInvaderAI);
        private readonly Type behaviourSpaceInvadersEdge = typeof(Edge);
        private readonly Type behaviourSpaceInvadersInvasion = typeof(Invasion);
        private readonly Type behaviourSpaceInvadersEvents = typeof(SpaceInvaderEvents);

        protected override void Awake()
        {
            base.Awake();

            effectsByName = new Dictionary<string, GameObject> {
                {"explosion", EffectExplosion },
                {"flare", EffectFlare },
                {"smoke", EffectSmoke },

                {"none", null },
            };

            effectSynonyms = new Dictionary<string, string[]> {
                {"explosion", new string[] { "blow up", "explode" } },
                {"flare", new string[] { "sparks" } },

                {"none", new string[] { "null", "nothing" } },
            };

            materialsByName = new Dictionary<string, Material> {
                {"shield", MaterialShield },
            };

            materialSynonyms = new Dictionary<string, string[]> {
                {"shield", new string[] { "bluetransparent" } },
            };

            //Scripts for the Space Invaders scene
            scriptsByName = new Dictionary<string, Type> {
                {"SpaceInvadersAI", behaviourSpaceInvadersAi},
                {"SpaceInvaders_Edge", behaviourSpaceInvadersEdge},
                {"SpaceInvaders_Invasion", behaviourSpaceInvadersInvasion},
                {"SpaceInvaders_Events", behaviourSpaceInvadersEvents},
            };

            // Only SpaceInvadersAI has synonyms; the other three script keys are reached by their
            // exact or nearest key alone.
            scriptSynonyms = new Dictionary<string, string[]>
            {
                { "SpaceInvadersAI", new string[] {
                    "si ai",
                    "SpaceInvaders_AI",
                    "space inv ai",
                    "space invaders enemy",
                    "space invaders evil ship" }
                }
            };

        }

        public GameObject EffectByName(string name)
        {
            return ByName<GameObject>(name, effectsByName, effectSynonyms);
        }

        public Material MaterialByName(string name)
        {
            return ByName<Material>(name, materialsByName, materialSynonyms);
        }

        public Type ScriptByName(string name)
        {
            return ByName<Type>(name, scriptsByName, scriptSynonyms);
        }

        /// <summary>
        /// The exact key lookup is case-sensitive; otherwise the nearest candidate among all keys
        /// and synonyms picks the entry. E.g. "explode" is no key, its closest candidate is the
        /// synonym "explode", and the explosion entry that owns it is returned. If no entry owns
        /// the match, the default pair's Value is returned, which is null for these types.
        /// </summary>
        private static T ByName<T>(string name, Dictionary<string, T> objectsByName, Dictionary<string, string[]> synonyms)
        {
            if (objectsByName.ContainsKey(name))
            {
                return objectsByName[name];
            }

            //Flatten dictionary, add syns
            var SynList = synonyms.Select(pair => new[] { pair.Key }.Concat(pair.Value));

            var SynFlattened = new string[] { };
            SynFlattened = SynList.Aggregate(SynFlattened, (current, nameArray) => current.Concat(nameArray).ToArray());

            //Find closest match within names + syns
            var closestMatch = StringProcessing.FindClosestString(name, SynFlattened.Concat(objectsByName.Keys).ToArray());

            //Return item
            var kvp = objectsByName.FirstOrDefault(pair => {
                return pair.Key == closestMatch || 
                    (synonyms.ContainsKey(pair.Key) && synonyms[pair.Key].Contains(closestMatch));
            });

            return kvp.Value;
        }

        /// <summary>
        /// Instantiates the player prefab and, when it carries a Canvas or Camera, makes them
        /// replace the scene's current overlay canvas and main camera.
        /// </summary>
        public GameObject CreatePlayer()
        {
            var player = Instantiate(Player);

            var playerCanvas = player.GetComponentInChildren<Canvas>();
            var playerCamera = player.GetComponentInChildren<Camera>();

            if (playerCanvas != null)
            {
                if (ScriptCanvas.Instance != null)
                {
                    var oldCanvas = ScriptCanvas.Instance.ScreenSpaceCanvas.gameObject;
                    Debug.Log("5");
                    // DestroyImmediate removes the old canvas within this call, before the new
                    // ScriptCanvas is added.
                    DestroyImmediate(oldCanvas);
                    Debug.Log("6");
                }

                //Reset the overlay canvas
                Debug.Log("7");
                playerCanvas.gameObject.AddComponent<ScriptCanvas>();
                Debug.Log("8");

            }

            if (playerCamera != null)
            {
                //Destroy the main camera
                var mainCamera = Camera.main;
                Debug.Log("9");
                // Camera.main must be non-null here; retagging the player's camera afterwards
                // makes later Camera.main calls return it.
                Destroy(mainCamera.gameObject);

                Debug.Log("10");
                playerCamera.tag = "MainCamera";
                Debug.Log("11");
            }

            return player;
        }

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
 
        }
    }
}
