/*
 * Each frame, this copies the object's transform into public fields, then publishes a per-object
 * snapshot to a Jint JavaScript engine and calls the script function callInstructions with this
 * component. The snapshot holds the time, the main camera transform, the pending collision from a
 * child Collidable and whether the gesture manager's current hit is this object. SetDependencies
 * must supply the engine and gestures before anything past the transform copy runs. Scripts can
 * then call destroy or consumeCollision back on the component.
 */
using Jint;
using Jint.Native;
using ZALVETIX.Common.Input.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZALVETIX.Common.Scripting.Behaviours
{
    public class InstructionComponent : MonoBehaviour
    {
        private GameObject GameObject { get; set; }

        private bool transparentShader = false;

        public object state { set; get; }

        public List<Func<JsValue, JsValue[], JsValue>> Behaviours { get; private set; }
        public Vector3 position;
        public Vector3 rotation;
        public Vector3 scale;

        public string uniqueId;

        private Engine Engine { get; set; }

        private GestureManager Gestures { get; set; }

        /// <summary>
        /// Returns the component itself so this call can be chained after the component is added or
        /// fetched.
        /// </summary>
        public InstructionComponent SetDependencies(Engine engine, GestureManager gestures)
        {
            Engine = engine;
            Gestures = gestures;
            return this;
        }

        private Camera MainCamera { get; set; }

        private Collidable Collidable { set; get; }

        /// <summary>
        /// Stays null until Update has run with an engine set and found a child Renderer.
        /// </summary>
        public Color? color => CachedRenderer?.material.color;

        private Renderer CachedRenderer { get; set; }

        public void destroy()
        {
            Destroy(GameObject);
        }

        public void consumeCollision()
        {
            // The next snapshot then reports a null collision until another collision or trigger
            // entry sets the field again.
            Collidable.CollisionToConsume = null;
        }

        private void Awake()
        {
            GameObject = gameObject;
            // This is the global name under which the snapshot is stored in the engine; an
            // instance ID of -4512 gives "instructions4512".
            uniqueId = $"instructions{Math.Abs(GameObject.GetInstanceID())}";
            state = null;
            Behaviours = new List<Func<JsValue, JsValue[], JsValue>>();
        }

        private void Update()
        {
            // These are copied before the engine check, so the fields stay current even when no
            // engine is set.
            position = transform.localPosition;
            rotation = transform.rotation.eulerAngles;
            scale = transform.localScale;

            if (Engine == null) { return; }

            // Each lookup is kept once found; while no child has the component, the search repeats
            // every frame.
            if (Collidable == null) { Collidable = GetComponentInChildren<Collidable>(); }

            if (MainCamera == null) { MainCamera = Camera.main; }

            if (CachedRenderer == null) { CachedRenderer = GetComponentInChildren<Renderer>(); }


            var cameraTransform = MainCamera.transform;
            var collisionToConsume = Collidable?.CollisionToConsume;
            bool beingHit = Gestures.GetCurrentHitObject() == GameObject;
            // The engine receives this local anonymous object, not the state property.
            var state = new
            {
                instructions = this,
                time = Time.time,
                camera = cameraTransform,
                collision = collisionToConsume,
                
                hit = beingHit
            };


            Engine.SetValue(uniqueId, state);
            // The engine must already define a function named callInstructions; it reaches the
            // snapshot through the uniqueId stored just above, so that step must come first.
            Engine.Invoke("callInstructions", this);
        }
    }
}
