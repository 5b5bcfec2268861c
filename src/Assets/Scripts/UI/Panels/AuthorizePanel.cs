using UnityEngine;
using Garmerel.UI;

public class AuthorizePanel : Panel {

    public AuthorizePanel()
    {
        
    }

    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        
    }

    /// <summary>
    /// Exposes the inherited DestroyIt as a public method on this panel.
    /// </summary>
    public void DestroyPanel()
    {
        DestroyIt();
    }
}
