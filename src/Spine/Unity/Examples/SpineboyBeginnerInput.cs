/*
 * Reads the configured axis and buttons each frame and forwards them to the linked model as move,
 * shoot and jump requests.
 */
using UnityEngine;

namespace Spine.Unity.Examples
{
    public class SpineboyBeginnerInput : MonoBehaviour
    {
        public SpineboyBeginnerModel model;
        public string horizontalAxis = "Horizontal";
        public string attackButton = "Fire1";
        public string jumpButton = "Jump";

        void OnValidate()
        {
            // Takes the model from the same object when none is assigned, so no manual wiring is
            // needed in the editor.
            if (this.model == null)
            {
                this.model = GetComponent<SpineboyBeginnerModel>();
            }
        }

        void Update()
        {
            if (this.model == null)
            {
                return;
            }

            // The raw axis is unsmoothed and is passed every frame, including 0 when nothing is
            // pressed.
            float x = Input.GetAxisRaw(horizontalAxis);
            this.model.TryMove(x);

            // Holding fire calls TryShoot on every frame, while jump triggers only on the frame
            // the button goes down.
            if (Input.GetButton(attackButton))
            {
                this.model.TryShoot();
            }

            if (Input.GetButtonDown(jumpButton))
            {
                this.model.TryJump();
            }
        }
    }
}
