/*
 * Forwards the camera's post-render callback to the root neuron of the instance found at Start,
 * doing nothing while either is missing.
 */
using UnityEngine;


public sealed class DeepThoughtCameraPostRender : MonoBehaviour {
    private DeepThoughtBehaviour deepThought;

    private void Start() {
        this.deepThought = DeepThoughtBehaviour.Instance;
    }

    private void OnPostRender() {
        if (this.deepThought != null && this.deepThought.RootNeuron != null) {
            this.deepThought.RootNeuron.PostRender();
        }
    }

}
