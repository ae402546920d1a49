/*
 * Camera behaviour that holds the camera at a base position, backed off 0.9 units along its
 * facing, and aims it at the target each frame. The base position keeps its constructor value
 * until SetInitialPosition replaces it with a given point plus a fixed offset.
 */
using UnityEngine;

public class CBehaviorStaticDownrange : IBehaviorInterface 
{
    private Vector3 m_initialPosition;
    private Vector3 m_lerpStartPosition;
    private Vector3 CamOffset = new Vector3(0.0f, 5.0f, 10.0f);
    private Vector3 Ball = new Vector3(118.0f, 0.06f, 0.0f);

    public CBehaviorStaticDownrange(Transform cameraTransform) : base(cameraTransform) 
    {
        m_initialPosition = new Vector3(118.5f, 20.0f, 360.0f);
    }

    public void SetInitialPosition(Vector3 initialPosition)
    {
        // For example, (100,0,300) gives (100,5,310).
        m_initialPosition = initialPosition + CamOffset;
    }

    public override void Init(GameObject target) {
        if (target != null) {
            m_target = target;
        }
    }

    public override void Update()
    {

        if (m_target != null)
        {

            Vector3 translate = m_cameraTransform.forward * -0.9f;
            // The position is built from the base position, not the current one, so the back-off
            // does not build up across frames.
            m_cameraTransform.position = m_initialPosition + translate;

            Quaternion targetRotation = Quaternion.LookRotation(Ball - m_cameraTransform.position);
            m_cameraTransform.rotation = Quaternion.Slerp(m_cameraTransform.rotation, targetRotation, Time.deltaTime * m_transitionAcceleration * m_lookAtRate * 1.0f);
            // The final facing toward the target also sets the back-off direction used next frame.
            m_cameraTransform.LookAt(m_target.transform.position);
        }
    }
}
