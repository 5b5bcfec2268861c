/*
 * Runs a 3, 2, 1, GO countdown, scaling the label by an AnimationCurve sampled against elapsed
 * time. The text changes once each time the curve drops below 0.55. The change is re-armed only
 * after the curve rises above 0.95. On GO the zoom stops, the component disables itself and OnEnd
 * is raised.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garmerel.Components.Animation
{
    public class Zoom : MonoBehaviour
    {
        [SerializeField]
        private AnimationCurve animCurve;

        [SerializeField]
        private Text label;

        private bool isZoom = false;
        private float timer;
        private int countdown = 3;
        private const string goText = "GO";
        private bool canChangeText = true;
        private bool isPause = false;

        public delegate void EndAction();
        public event EndAction OnEnd;

        private void Update()
        {
            ZoomListener();
        }

        private void ZoomListener()
        {
            if (isPause) { return; }

            if (isZoom)
            {
                float current = animCurve.Evaluate(timer);

                // The timer is reset only by Execute, so each step needs the curve itself to dip
                // below 0.55 again as time grows. From a label of "3", the first two dips show "2"
                // and "1", and the third shows GO.
                if (current < 0.55f && canChangeText)
                {
                    if (countdown == 1)
                    {
                        label.text = goText;
                        canChangeText = false;
                        isZoom = false;
                        enabled = false;

                        if (OnEnd != null)
                        {
                            OnEnd();
                        }
                    }
                    else
                    {
                        countdown -= 1;
                        label.text = countdown.ToString();
                        canChangeText = false;
                    }
                }
                if (current > 0.95f) { canChangeText = true; }

                timer += Time.deltaTime;

                // The curve value is used directly as a uniform scale on all three axes.
                label.gameObject.transform.localScale = new Vector3(current, current, current);
            }
        }

        public void Execute()
        {
            timer = 0f;
            isZoom = true;
        }

        public void Pause()
        {
            isPause = true;
        }

        public void Resume()
        {
            isPause = false;
        }

        /// <summary>
        /// Reset calls Execute but does not set enabled, so after an earlier GO the component must
        /// be re-enabled to replay the countdown.
        /// </summary>
        public void Reset()
        {
            countdown = 3;
            label.text = countdown.ToString();
            Execute();
        }
    }
}
