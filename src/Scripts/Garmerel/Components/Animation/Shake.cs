/*
 * Jitters the local position around the spot captured in Awake. A random offset scaled by force is
 * applied on every frameDivider-th frame until value counts down from 1 to 0. The shake then
 * restores the position, disables the component and raises OnEnd.
 */
using UnityEngine;

namespace Garmerel.Components.Animation
{
    public class Shake : MonoBehaviour
    {
        public float duration = 2f;
        public int frameDivider = 20;
        public float force;

        private float value = 1f;
        private bool isShake = false;
        private Vector3 startPosition;
        private int passedFrames = 0;
        private bool isPause = false;


        public delegate void EndAction();
        public event EndAction OnEnd;


        private void Awake()
        {
            startPosition = transform.localPosition;
        }


        private void Update() {
			ShakeListener();
		}

        private void ShakeListener()
        {
            if (isPause) { return; }

            if (isShake)
            {
                if(passedFrames % frameDivider == 0)
                {
                    if (value > 0f)
                    {
                        transform.localPosition = startPosition;
                        transform.localPosition += Random.insideUnitSphere * force;
                        // Each applied step subtracts deltaTime*100/duration; with duration 2 at
                        // 60 fps that is about 0.83, so the shake ends after roughly two applied
                        // steps.
                        value -= Time.deltaTime / (duration / 100);
                    }
                    else
                    {
                        transform.localPosition = startPosition;
                        isShake = false;
                        enabled = false;

                        if (OnEnd != null)
                        {
                            OnEnd();
                        }
                    }
                }
                
                passedFrames++;
            }
        }

        /// <summary>
        /// Execute does not set enabled, so after a finished shake the component must be re-enabled
        /// for Update to run.
        /// </summary>
        public void Execute()
        {
            value = 1f;
            isShake = true;
        }

        public void Pause()
        {
            isPause = true;
        }

        public void Resume()
        {
            isPause = false;
        }
    }
}
