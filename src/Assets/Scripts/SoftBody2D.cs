/*
 * Moves its object each frame by adding scaled gravity to velocity and applying that velocity,
 * unless kinematic, and sets the Z rotation from the rotation field.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class SoftBody2D : MonoBehaviour
    {
        public bool isKinematic;
        public Vector3 velocity;
        public float gravityScale;
        public float rotation;

        private void Update()
        {
            if (isKinematic)
            {
                return;
            }

            velocity += Physics.gravity * gravityScale * Time.deltaTime;

            var displacement = velocity * Time.deltaTime;
            transform.Translate(displacement, Space.World);

            // This runs only while non-kinematic, and it replaces any other rotation of the
            // transform for that frame.
            transform.rotation = Quaternion.Euler(0, 0, rotation);
        }
    }
}
