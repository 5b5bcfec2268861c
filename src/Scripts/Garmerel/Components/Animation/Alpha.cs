/*
 * Fades a CanvasGroup and/or SpriteRenderer by sampling one AnimationCurve against elapsed time.
 * Fade out uses the curve value as alpha. Fade in uses one minus that value. Ping-pong replays the
 * curve in a loop. The public methods only set flags and reset the shared timer. Update then polls
 * all three listeners every frame, and either target may be left unassigned.
 */
using UnityEngine;
using System;

namespace Garmerel.Components.Animation
{
    public class Alpha : MonoBehaviour
    {
        public enum AnimationType
        {
            FadeIn,
            FadeOut
        }

        [SerializeField]
        private AnimationCurve fadeOutCurve;

        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private SpriteRenderer spriteRenderer;

        [SerializeField]
        private AnimationType onPingPongEnd;

        /// <summary>
        /// One timer is shared by all modes, and each start method resets it to 0 so the curve is
        /// sampled from its beginning.
        /// </summary>
        private float timer = 0f;

		private bool isFadeOut = false;
		private bool isFadeIn = false;

        private bool isPingPong = false;
        private bool isPingPongStopped = false;

		private float alpha = 0f;

		private void Update()
		{
			FadeInListener();
			FadeOutListener();
			PingPongListener();
		}

		private void FadeInListener()
		{
			if (isFadeIn)
			{
				// The same curve is inverted, so a curve value of 0.25 gives alpha 0.75; the fade
				// in therefore finishes when the curve reaches 0.
				alpha = 1f - fadeOutCurve.Evaluate(timer);

				if (canvasGroup != null)
				{
					canvasGroup.alpha = alpha;
				}

				if (spriteRenderer != null)
				{
					// Color is a struct, so it is rebuilt with the existing RGB and only the alpha
					// replaced.
					spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
				}

				timer += Time.deltaTime;

				// If the curve never evaluates to 0 or below, alpha never reaches 1 and this fade
				// keeps running.
				if (alpha >= 1f)
				{
                    timer = 0f;
                    isFadeIn = false;
                }
            }
        }

		private void FadeOutListener()
		{
			if (isFadeOut)
			{
				alpha = fadeOutCurve.Evaluate(timer);

				if (canvasGroup != null)
				{
					canvasGroup.alpha = alpha;
				}

				if (spriteRenderer != null)
				{
					spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
				}

				timer += Time.deltaTime;

				// The fade out ends only once the curve evaluates to 0 or below.
				if (alpha <= 0f)
				{
                    timer = 0f;
                    isFadeOut = false;
                }
            }
        }

        private void PingPongListener()
        {
            if (isPingPong)
            {
                // A stop request is handled on the next frame, which snaps alpha to the curve's
                // value at time 0 and leaves ping-pong mode.
                if (isPingPongStopped)
                {
                    timer = 0f;
                    isPingPong = false;
                    isPingPongStopped = false;

                    alpha = fadeOutCurve.Evaluate(timer);

                    if (canvasGroup != null)
                    {
                        canvasGroup.alpha = alpha;
                    }

                    if (spriteRenderer != null)
                    {
                        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
                    }
                }
                else
                {
                    alpha = fadeOutCurve.Evaluate(timer);

                    if (canvasGroup != null)
                    {
                        canvasGroup.alpha = alpha;
                    }

                    if (spriteRenderer != null)
                    {
                        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
                    }

                    timer += Time.deltaTime;

                    // Restarting the timer when the curve bottoms out is what makes ping-pong
                    // loop.
                    if (alpha <= 0f)
                    {
                        timer = 0f;
                    }
                }
            }
        }

        public void FadeIn(Action action = null)
		{
			timer = 0f;

			isFadeOut = false;
			isFadeIn = true;
		}

		public void FadeOut(Action action = null)
		{
			timer = 0f;

			isFadeIn = false;
			isFadeOut = true;
		}

        public void PingPong()
        {
            timer = 0f;

            isFadeIn = false;
            isFadeOut = false;

            isPingPong = true;
            isPingPongStopped = false;
        }

        /// <summary>
        /// This only flags the stop; the listener applies it on the next Update.
        /// </summary>
        public void StopPingPong()
        {
            isPingPongStopped = true;
        }
	}
}
