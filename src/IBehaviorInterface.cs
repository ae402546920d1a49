using UnityEngine;

/// <summary>
/// Base of the camera behaviours: each moves the camera transform every frame relative to its
/// target. The rates are per second; the transition acceleration scales them and stays at 1 unless
/// a behaviour eases it.
/// </summary>
public abstract class IBehaviorInterface
{
    protected GameObject m_target;
    protected Transform m_cameraTransform;

    protected bool m_lookAtTarget = false;
    protected float m_transitionAcceleration = 1.0f;
    protected float m_followRadius = 10.0f;
    protected float m_followRate = 1.0f;
    protected float m_followHeight = 3.0f;
    protected float m_followHeightRate = 4.0f;
    protected float m_lookAtRate = 5.0f;

    protected IBehaviorInterface(Transform cameraTransform)
    {
        m_cameraTransform = cameraTransform;
    }

    public abstract void Init(GameObject target);

    public abstract void Update();
}
