/*
 * Camera behaviour that, once a target is set, pins the camera each frame to a fixed position and
 * Euler rotation, optionally turning it to face the target instead.
 */
using UnityEngine;

public class CBehavior45DegreesZoom : IBehaviorInterface 
{
    private Vector3 m_initialPosition;
    private Vector3 m_CamRotation;

    public CBehavior45DegreesZoom(Transform cameraTransform) : base(cameraTransform) 
    {
        m_initialPosition = new Vector3(162.0f, 76.0f, 158.0f);
        m_CamRotation = new Vector3(61.0f, 342.0f, 355.0f);
    }

    /// <summary>
    /// A null target is ignored and any earlier target is kept.
    /// </summary>
    public override void Init(GameObject target) {
        if (target != null) {
            m_target = target;
        }
    }

    public override void Update() 
    {
        if (m_target != null) {
            m_cameraTransform.position = m_initialPosition;
            // Rotation is reset each frame before LookAt, so with m_lookAtTarget off the fixed
            // angle always holds.
            m_cameraTransform.rotation = Quaternion.Euler(m_CamRotation);
            
            if (m_lookAtTarget) {
                m_cameraTransform.LookAt(m_target.transform);
            }
        }
    }
}
