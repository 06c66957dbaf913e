/*
 * Moves the attached CharacterController every frame on the horizontal plane from the horizontal
 * and vertical input axes, at 20 units per second per full axis, scaled by frame time.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class TestPlayer : MonoBehaviour
{
    private CharacterController m_controller;

    private void Start()
    {
        m_controller = GetComponent<CharacterController>();
    }

    void Update()
    {
        var controllerX = Input.GetAxis("Horizontal");
        var controllerY = Input.GetAxis("Vertical");

        var vector = new Vector3(controllerX, 0, controllerY);
        m_controller.Move(vector * (Time.deltaTime * 20f));
    }
}
