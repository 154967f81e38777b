using UnityEngine;

/// <summary>
/// Relays Unity's OnGUI calls, which can arrive several times per frame, to one assigned delegate.
/// </summary>
public class OnGUIForwarder : MonoBehaviour
{
    //the 'delegate' type enacapsualtes any method with a standard function signature, takes no arguments and returns void
    public delegate void OnGUIFunction();

    public OnGUIFunction onGUIFunctionToForwardTo;

    //call any & all subscribed methods
    public void OnGUI()
    {
        //safety first!
        if(onGUIFunctionToForwardTo != null) {
            onGUIFunctionToForwardTo();
        }        
    }
}
