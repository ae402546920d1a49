/*
 * Places one club's dispersion ellipse as a sprite on the game field. Create loads and
 * instantiates the prefab, and Init stores the club index and data and hides the sprite at zero
 * scale. DrawEllipse later sizes, turns and places the sprite from either the total or the carry
 * values.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class GameFieldEllipseView : MonoBehaviour
{
    private const float ScaleFactor = 0.1f;
    private const float HeightOffset = 0.02f;
    
    /// <summary>
    /// Fixed world point that the ellipse centre offsets are added to.
    /// </summary>
    Vector3 PinInitPos = new Vector3(118.5399f, 0.01f, 0);

    private int _clubIndex;
    private ShotsDispersionData _shotsDispersionData;

    public static GameFieldEllipseView Create(int colorIndex, ShotsDispersionData data)
    {
        var gameObject = Instantiate(Resources.Load<GameObject>("Prefabs/GameFieldEllipse"));
        var view = gameObject.GetComponent<GameFieldEllipseView>();
        view.Init(colorIndex, data);
        return view;
    }

    private void Init(int clubIndex, ShotsDispersionData data)
    {
        _shotsDispersionData = data;
        _clubIndex = clubIndex;
        transform.localScale = Vector3.zero;
    }

    public void DrawEllipse(bool isTotal)
    {
        var ellipse = transform;

        // With fewer than three shots the sprite stays at zero scale.
        if (_shotsDispersionData.ShotsCount < 3)
        {
            ellipse.localScale = Vector3.zero;
            return;
        }

        // Semi-axes are doubled to diameters, converted by 0.9144 metres per yard, and multiplied
        // by ScaleFactor. A 10-yard semi-axis gives 10*2*0.9144*0.1 ≈ 1.83.
        ellipse.localScale = 
            new Vector3(
                (isTotal? 
                    _shotsDispersionData.EllipseTotalAYards : 
                    _shotsDispersionData.EllipseCarryAYards) * 2 * ScaleFactor * 0.9144f,
                (isTotal? 
                    _shotsDispersionData.EllipseTotalBYards : 
                    _shotsDispersionData.EllipseCarryBYards) * 2 * ScaleFactor * 0.9144f,
                1);

        // Only the Y rotation is replaced, so the prefab's X and Z tilt is kept.
        ellipse.localRotation = 
            Quaternion.Euler(
                ellipse.localRotation.eulerAngles.x,
                isTotal? 
                    _shotsDispersionData.EllipseTotalAngle : 
                    _shotsDispersionData.EllipseCarryAngle,
                ellipse.localRotation.eulerAngles.z
            );

        // The data's 2D centre maps x to world X and y to world Z. HeightOffset lifts the sprite a
        // little above PinInitPos.y.
        ellipse.position = new Vector3(PinInitPos.x + (isTotal ? 
                _shotsDispersionData.EllipseTotalCenterPoint.x : 
                _shotsDispersionData.EllipseCarryCenterPoint.x) * 0.9144f, PinInitPos.y + HeightOffset, 
            PinInitPos.z + (isTotal ? 
                _shotsDispersionData.EllipseTotalCenterPoint.y : 
                _shotsDispersionData.EllipseCarryCenterPoint.y) * 0.9144f);

        GetComponent<SpriteRenderer>().color = Club.GetClubColorByIndex(_clubIndex);
        // The sorting order is the club index minus 500, so higher club indices draw over lower
        // ones.
        GetComponent<SpriteRenderer>().sortingOrder = _clubIndex - 500;
    }
}
