/*
 * Camera behaviour that each frame pulls the camera toward a standoff distance from the target and
 * eases its height toward a set height above it. It then backs the camera off one unit along its
 * facing and slerps its rotation toward the target. Tuning rates and m_transitionAcceleration are
 * inherited fields.
 */
using UnityEngine;

public class CBehaviorFollowBehind : IBehaviorInterface 
{
    public CBehaviorFollowBehind(Transform cameraTransform) : base(cameraTransform) { }

    public override void Init(GameObject target) {
        if (target != null) {
            m_target = target;
        }
    }

    public override void Update() {
        if (m_target != null) {
            m_transitionAcceleration += (Time.deltaTime * 0.0f);
            Mathf.Clamp(m_transitionAcceleration, 0, 1);

            Vector3 targetDirection = (m_target.transform.position - m_cameraTransform.position);
            float distance = targetDirection.magnitude;
            // Positive when farther than m_followRadius, negative when closer.
            float distanceDelta = distance - m_followRadius;
            
            targetDirection.Normalize();
            float deltaX = Mathf.Min(m_followRate * m_transitionAcceleration * Time.deltaTime, 0.75f);
            // The step along the target direction is 0.2·(1 + distanceDelta). With radius 5 and
            // distance 10 that is a 1.2-unit move toward the target. It reverses only when
            // distance is under radius − 1.
            Vector3 resultantDirection = (targetDirection + (targetDirection * distanceDelta)) * 0.2f;

            float targetHeight = m_target.transform.position.y + m_followHeight;
            // deltaY is capped at 0.75, so each frame closes at most three quarters of the height
            // gap.
            float deltaY = Mathf.Min(m_followHeightRate * m_transitionAcceleration * Time.deltaTime, 0.75f);
            resultantDirection.y += ((targetHeight - m_cameraTransform.position.y) * deltaY);
            
            m_cameraTransform.position += resultantDirection;

            Vector3 translate = m_cameraTransform.forward * -1.0f;
            // Backs off one unit along the camera's current facing after the pull.
            m_cameraTransform.position = m_cameraTransform.position + translate;

            Quaternion targetRotation = Quaternion.LookRotation(m_target.transform.position - m_cameraTransform.position);
            // Slerp clamps its factor, so once frame time × acceleration × look rate reaches 1 the
            // camera snaps to face the target.
            m_cameraTransform.rotation = Quaternion.Slerp(m_cameraTransform.rotation, targetRotation, Time.deltaTime * m_transitionAcceleration * m_lookAtRate * 1.0f);
        }
    }
}
