/*
 * Chases a target every frame. Beyond one unit it turns towards the target at degreesPerSecond and
 * moves at movementMultiplier units per second. Within one unit it calls the attack callback at
 * most attackSpeedMultiplier times per second.
 */
using System;
using UnityEngine;

namespace Core.Utilities
{
    public class MoveTowardsTarget : MonoBehaviour
    {
        public float attackSpeedMultiplier = 1;
        public float movementMultiplier = 1;
        public float degreesPerSecond = 90;
        public GameObject target;
        private Action onAttack;
        /// <summary>
        /// Negative infinity lets the first attack fire as soon as the target is in reach.
        /// </summary>
        private float lastAttackTime = float.NegativeInfinity;

        public void SetOnAttack(Action action)
        {
            onAttack = action;
        }

        void Update()
        {
            if (target == null)
            {
                return;
            }
            Vector3 toTarget = target.transform.position - transform.position;
            // Inside one unit the object stops approaching and only attacks.
            if (toTarget.magnitude > 1)
            {
                // RotateTowards caps the turn at degreesPerSecond × deltaTime, e.g. 90 × 0.02 =
                // 1.8 degrees in a 50 fps frame.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(toTarget), degreesPerSecond * Time.deltaTime);
                transform.position = Vector3.MoveTowards(transform.position, target.transform.position, movementMultiplier * Time.deltaTime);
            }
            else if (Time.time - lastAttackTime >= 1 / attackSpeedMultiplier)
            {
                // With attackSpeedMultiplier 2 the interval is 1 / 2 = 0.5 seconds between calls.
                lastAttackTime = Time.time;
                onAttack?.Invoke();
            }
        }
    }
}
