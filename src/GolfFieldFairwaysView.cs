using UnityEngine;

/// <summary>
/// The overlays drawn on the range field: the rough field that practice targets sit on, the Wedge
/// Matrix area and the fairway target. The fairway's shape is set through the material floats that
/// DogTargetHelper judges landings with, as fractions of the target grid (400 yards square,
/// centred on the tee line).
/// </summary>
public class GolfFieldFairwaysView : MonoBehaviour
{
    /// <summary>
    /// Side of the fairway target grid in yards; GreensDetectService maps landings onto the same
    /// 365.76 metres.
    /// </summary>
    private const float TargetGridYards = 400f;

    [SerializeField]
    private GameObject _roughField;
    [SerializeField]
    private GameObject _wedgeMatrixField;

    /// <summary>
    /// The fairway target's shape: its start from the tee, and the border and margins of the grid
    /// (fractions of it) that DogTargetHelper keeps the fairway within.
    /// </summary>
    private const float FairwayStartYards = 100f;
    private const float BorderTextureWidth = 0.005f;
    private const float HorizontalLimit = 0.05f;
    private const float VerticalLimit = 0.05f;

    private DogTargetHelper _fairwayTarget;
    private GreensDetectService _detectService;

    /// <summary>
    /// The scene's fairway target, the one GreensDetectService judges with; looked up on first use.
    /// </summary>
    private DogTargetHelper FairwayTarget
    {
        get
        {
            if (_fairwayTarget == null)
            {
                _fairwayTarget = FindObjectOfType<DogTargetHelper>();
            }
            return _fairwayTarget;
        }
    }

    public void ShowRoughGameField(bool status)
    {
        _roughField.SetActive(status);
    }

    public void ShowWedgeMatrix(bool show)
    {
        _wedgeMatrixField.SetActive(show);
    }

    /// <summary>
    /// Sizes the Wedge Matrix area, a flat quad lying down-range.
    /// </summary>
    public void SetWedgeMatrixParams(float widthMeters, float lengthMeters)
    {
        _wedgeMatrixField.transform.localScale = new Vector3(widthMeters, lengthMeters, 1f);
    }

    /// <summary>
    /// Shows the fairway: widthYards wide, starting FairwayStartYards from the tee. A straight
    /// fairway (angle 0) runs to the far end of the grid; a bent one turns by angle degrees at
    /// cornerYards from the tee.
    /// </summary>
    public void ShowFairway(float widthYards, float angle, float cornerYards)
    {
        var fairwayRenderer = FairwayTarget.GetComponent<Renderer>();
        var material = fairwayRenderer.material;

        float width = widthYards / TargetGridYards;
        float distance = FairwayStartYards / TargetGridYards;
        // DogTargetHelper measures the first leg from the centre of the start circle.
        float startCircleCentre = distance + width / 2f + BorderTextureWidth;
        float firstBoneLength = angle == 0f
            ? 1f - startCircleCentre - width / 2f - BorderTextureWidth - VerticalLimit
            : cornerYards / TargetGridYards - startCircleCentre;

        material.SetFloat("_Distance", distance);
        material.SetFloat("_Width", width);
        material.SetFloat("_BorderTextureWidth", BorderTextureWidth);
        material.SetFloat("_FirsBoneLength", firstBoneLength);
        material.SetFloat("_Angle", angle);
        material.SetFloat("_TargetHorizontalLimit", HorizontalLimit);
        material.SetFloat("_TargetVerticalLimit", VerticalLimit);

        fairwayRenderer.enabled = true;
    }

    public void HideFairway()
    {
        FairwayTarget.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Judges where the ball came to rest and reports it to the receiver. When the scene holds no
    /// GreensDetectService, no result is reported.
    /// </summary>
    public void CheckBall(Transform ballTrans, ITargetHitResultReceiver hitResultReceiver)
    {
        if (_detectService == null)
        {
            _detectService = FindObjectOfType<GreensDetectService>();
        }
        if (_detectService != null)
        {
            hitResultReceiver.SetBallHitResult(_detectService.CheckIsHit(ballTrans.position));
        }
    }
}
