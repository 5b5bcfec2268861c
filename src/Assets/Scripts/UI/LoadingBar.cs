/*
 * Forwards LoadStartScene to SceneManager.instance.ShowStartScreen and holds no state of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour 
{
    public void LoadStartScene()
    {
        SceneManager.instance.ShowStartScreen();
    }

}
