/*
 * Shows the image's fill amount as a countdown number, and on timeout closes the save window and
 * opens the result screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garmerel.Components.Animation
{
    public class TimerFilled : MonoBehaviour
    {
        public SaveWindow saveWindow;

        private Image fillImage;
        private Text timerText;

        private void Awake()
        {
            fillImage = GetComponent<Image>();

            timerText = transform.FindChild("Text").GetComponent<Text>();
        }

        private void FixedUpdate()
        {
            // The number is fill times ten, rounded; a fill of 0.34 shows "3".
            timerText.text = Mathf.Round(fillImage.fillAmount * 10).ToString();
        }

        public void DismissOnTimer()
        {
            saveWindow.Dismiss(null);

            //END GAME TRANSFER
            WindowsDelegate.instance.ShowResult();
        }
    }
}
