using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


    namespace AI
{
    /// <summary>
    /// The side of the enemy a position lies on, or none when it lies beyond that side's range.
    /// </summary>
    public enum VisionArea
    {
        Front,
        Back,
        Left,
        Right,
        none
    }

    /// <summary>
    /// Tracks whether the single assigned player is visible, using a separate ray length per side
    /// of the enemy.
    /// </summary>
    [RequireComponent(typeof(AICharacter))]
    public class AIVision : MonoBehaviour
    {
        [SerializeField] private float defaultForwardVision;
        [SerializeField] private float defaultSidewardVision;
        [SerializeField] private float defaultBackwardVision;
        /// <summary>
        /// At 1 the combat ranges equal the defaults; at 3 a default range of 10 becomes 30.
        /// </summary>
        [Range(1f, 10f)]
        [SerializeField] private float combatVisionMultiplier;
        [SerializeField] private Transform visionPoint;
        [SerializeField] private PlayerCharacter player;

        /// <summary>
        /// These stay at zero until ApplyCombatVision or ResetCombatVision is called, so every
        /// position is in none and no ray is cast before then.
        /// </summary>
        private float forwardVisionRange;
        private float sidewardVisionRange;
        private float backwardVisionRange;

        private List<Character> objectsInVisionRange;
        public IReadOnlyList<Character> VisibleObjects => objectsInVisionRange;

        private List<Character> closestObjects;

        private LayerMask layerMask;

        public event UnityAction<Character> ObjectDetected;
        public event UnityAction<Character> ObjectLost;
        public event UnityAction<Vector3> AttackerPositionDetected;

        private void Start()
        {
            objectsInVisionRange = new List<Character>();
            closestObjects = new List<Character> { player };
            // Rays hit only colliders on the NonCombat layer; other layers neither block nor
            // register.
            layerMask = (1 << LayerMask.NameToLayer("NonCombat"));
        }

        private void FixedUpdate()
        {
            
            // Runs every physics step; a miss raises ObjectLost only when the player was in the list.
            if (CastRay(player.transform, out RaycastHit hitInfo))
                TryAddVisibleObject(hitInfo);
            else
                RemoveUnvisibleObject();
        }

        public void ApplyCombatVision()
        {
            forwardVisionRange = defaultForwardVision * combatVisionMultiplier;
            sidewardVisionRange = defaultSidewardVision * combatVisionMultiplier;
            backwardVisionRange = defaultBackwardVision * combatVisionMultiplier;
        }

        public void ResetCombatVision()
        {
            forwardVisionRange = defaultForwardVision;
            sidewardVisionRange = defaultSidewardVision;
            backwardVisionRange = defaultBackwardVision;
        }

        /// <summary>
        /// Compares directions flattened to the horizontal plane, so height difference does not
        /// change the side. A position farther from the vision point than the current range of its
        /// side is in none.
        /// </summary>
        public VisionArea GetSideRelativeToAI(Vector3 targetPosition)
        {
            targetPosition = new Vector3(targetPosition.x, 0, targetPosition.z);
            Vector3 targetDirection = targetPosition - new Vector3(visionPoint.position.x, 0, visionPoint.position.z);

            // Checks run in the order Front, Back, Left, each within 45 degrees; anything else,
            // including exactly 45 degrees, is Right. Left and Right share the sideward range.
            if (Vector3.Angle(transform.rotation * Vector3.forward, targetDirection) < 45f)
                return WithinRange(VisionArea.Front, forwardVisionRange, targetDirection);
            if (Vector3.Angle(transform.rotation * Vector3.back, targetDirection) < 45f)
                return WithinRange(VisionArea.Back, backwardVisionRange, targetDirection);
            if (Vector3.Angle(transform.rotation * Vector3.left, targetDirection) < 45f)
                return WithinRange(VisionArea.Left, sidewardVisionRange, targetDirection);

            return WithinRange(VisionArea.Right, sidewardVisionRange, targetDirection);
        }

        private VisionArea WithinRange(VisionArea side, float range, Vector3 targetDirection)
        {
            return targetDirection.magnitude > range ? VisionArea.none : side;
        }

        private void TryAddVisibleObject(RaycastHit hitInfo)
        {
            // Only a PlayerCharacter on the hit collider counts; any other NonCombat collider in
            // the way blocks detection.
            if (hitInfo.collider.TryGetComponent(out PlayerCharacter character))
            {
                // The list is checked first so ObjectDetected fires once per entry, not on every
                // step.
                foreach (var item in VisibleObjects)
                    if (item == character)
                        return;

                objectsInVisionRange.Add(character);
                ObjectDetected?.Invoke(character);
            }
        }

        private void RemoveUnvisibleObject()
        {
            if (objectsInVisionRange.Remove(player))
                ObjectLost?.Invoke(player);
        }

        private bool CastRay(Transform target, out RaycastHit hitInfo)
        {
            var side = GetSideRelativeToAI(target.position);
            // A player beyond the range of its side is not seen, and no ray is cast.
            if (side == VisionArea.none)
            {
                hitInfo = default;
                return false;
            }
            // Aims half a unit above the player's pivot, for example a pivot at height 0 gives an
            // aim point at 0.5.
            var direction = Vector3.Normalize(new Vector3(player.transform.position.x, player.transform.position.y + 0.5f, player.transform.position.z) - visionPoint.position);

            if (side == VisionArea.Front)
                return Physics.Raycast(visionPoint.position, direction, out hitInfo, forwardVisionRange, layerMask);
            if (side == VisionArea.Back)
                return Physics.Raycast(visionPoint.position, direction, out hitInfo, backwardVisionRange, layerMask);

            // Left and Right share the sideward range.
            return Physics.Raycast(visionPoint.position, direction, out hitInfo, sidewardVisionRange, layerMask);
        }

        private void GetClosestObjects()
        {
        }
    }
}
