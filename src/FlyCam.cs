/*
 * A debug free-fly camera toggled by releasing F. Toggling swaps between this object's own camera
 * and overrideCamera. In the Fly state, mouse motion becomes yaw and pitch, and the transform
 * moves with the movement axes and the Q and E keys. Movement is applied per frame and is not
 * scaled by Time.deltaTime, so speed depends on frame rate.
 */
using UnityEngine;

public class FlyCam : MonoBehaviour
{
    public Camera overrideCamera;

    private enum State
    {
        Play,
        /// <summary>
        /// Nothing in this class enters Dropped. Pressing F from this state goes to Fly without
        /// switching cameras.
        /// </summary>
        Dropped,
        Fly
    }

    public float lookSpeed = 3.0f;
    public float slowMoveSpeed = 0.3f;
    public float fastMoveSpeed = 1.0f;

    private float pitch = 0.0f;
    private float yaw = 0.0f;

    private State state;

    void Start()
    {
        camera.enabled = false;
    }

    void Update()
    {
        DebugKeyUpdate();

        if (state != State.Fly)
        {
            return;
        }

        pitch += lookSpeed * -Input.GetAxis("Mouse Y");
        yaw += lookSpeed * Input.GetAxis("Mouse X");

        // Yaw turns around world up and pitch is then applied around the local x axis, so the view
        // never rolls. Pitch is not clamped.
        transform.rotation = Quaternion.Euler(new Vector3(0f, yaw, 0f));
        transform.rotation *= Quaternion.Euler(new Vector3(pitch, 0f, 0f));

        float moveSpeed;

        if (Input.GetMouseButton(0))
        {
            moveSpeed = fastMoveSpeed;
        }
        else
        {
            moveSpeed = slowMoveSpeed;
        }

        float newZ = Input.GetAxisRaw("Vertical") * moveSpeed;
        float newX = Input.GetAxisRaw("Horizontal") * moveSpeed;

        Vector3 newDir = transform.forward * newZ + transform.right * newX;

        if (Input.GetKey(KeyCode.Q))
        {
            newDir -= transform.up * moveSpeed;
        }
        else if (Input.GetKey(KeyCode.E))
        {
            newDir += transform.up * moveSpeed;
        }

        transform.position += newDir;
    }

    private void DebugKeyUpdate()
    {

        if(Input.GetKeyUp(KeyCode.F))
        {
            switch(state)
            {
                case State.Play:
                    overrideCamera.enabled = false;
                    camera.enabled = true;
                    state = State.Fly;
                    break;
                case State.Dropped:
                    state = State.Fly;
                    break;
                case State.Fly:
                    camera.enabled = false;
                    overrideCamera.enabled = true;
                    state = State.Play;
                    break;
            }
        }
    }
}
