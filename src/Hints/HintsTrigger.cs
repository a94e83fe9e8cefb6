/*
 * Turns a level element into a sphere trigger that carries a hint number. Loading its parameters
 * sets the number and the collider radius and makes the collider a trigger, and saving writes both
 * values back.
 */
using UnityEngine;
using ParkingGame.Levels;

namespace Hints
{
    [RequireComponent(typeof(SphereCollider))]
    public class HintsTrigger : LevelElement
    {
        public int hintNumber;
        int vehicleLayer;
        bool lockHint;

        void Start()
        {
            // NameToLayer gives -1 when no layer has this name.
            vehicleLayer = LayerMask.NameToLayer("Vehicle");
        }

        protected override void ElementParametersLoaded()
        {
            base.ElementParametersLoaded();
            // These are unboxing casts, so the stored values must be exactly an int and a float,
            // or an InvalidCastException is thrown.
            hintNumber = (int)elementParameters["hintNumber"];
            SphereCollider sphereCollider = GetComponent<SphereCollider>();
            sphereCollider.radius = (float)elementParameters["triggerRadius"];
            sphereCollider.isTrigger = true;
            lockHint = false;
        }

        protected override void ElementParametersSaving()
        {
            base.ElementParametersSaving();
            if (elementParameters == null)
                elementParameters = new System.Collections.Generic.Dictionary<object, object>();
            elementParameters["hintNumber"] = hintNumber;
            SphereCollider sphereCollider = GetComponent<SphereCollider>();
            elementParameters["triggerRadius"] = sphereCollider.radius;
        }

        public override void ResetObjectState()
        {
            base.ResetObjectState();
            lockHint = false;
        }
    }
}
