/*
 * Keeps per-club dispersion data and draws each club's ellipse into a UI overhead image. Entries
 * are appended in call order and looked up by club index, so a club index must match its position
 * in the list for DrawDispersionEllipse to reach the right entry. GetEllipseData picks total or
 * carry values from the game settings and passes each distance through the units converter. It
 * then scales the result to pixels so that MaxDistance spans the ellipse image height. Reset
 * empties both the list and the drawn ellipses.
 */
using System.Collections.Generic;
using UnityEngine;

public class DispersionCirclesOverheadView : MonoBehaviour{
    [SerializeField] private EllipseImage _ellipse;
    private const int MaxDistance = 350;
    
    /// <summary>
    /// Pixels per distance unit. For example, an image height of 700 gives 700 / 350 = 2.
    /// </summary>
    private float _yardsToPixelsKoef => _ellipse.Height / MaxDistance;
    private GameSettings _settings => CGameManager.instance.UiHolder.GameSettings;
    private readonly List<ShotsDispersionData> _dispersionCirclesDataList = new List<ShotsDispersionData>();

    public void Show(bool show)
    {
        _ellipse.gameObject.SetActive(show);
    }

    public void AddData(ShotsDispersionData data)
    {
        // Contains checks equality, so adding the same data again does nothing and the list
        // positions stay the same.
        if (!_dispersionCirclesDataList.Contains(data))
            _dispersionCirclesDataList.Add(data);
    }

    public void DrawDispersionEllipse(int clubIndex)
    {
        // An index with no data yet is ignored.
        if (clubIndex + 1 > _dispersionCirclesDataList.Count) return;

        if (!_dispersionCirclesDataList[clubIndex].IsDispersionAvailable)
        {
            _ellipse.HideEllipseWithIndex(clubIndex);
            return;
        }
        
        _ellipse.DrawEllipseWithIndex(clubIndex, GetEllipseData(clubIndex));
        // Visibility is set from the settings toggle again on every draw.
        Show(_settings.DispersionCirclesEnabled);
    }

    public void Reset()
    {
        _dispersionCirclesDataList.Clear();
        _ellipse.Clear();
    }

    private EllipseData GetEllipseData(int index)
    {
        var ellipseData = _dispersionCirclesDataList[index];
        var isTotal = _settings.IsDispersionDistanceTotal;
        
        var position = isTotal? ellipseData.EllipseTotalCenterPoint : ellipseData.EllipseCarryCenterPoint;
        
        position = new Vector2(
            UnitsConverter.Instance.GetDistance(position.x),
            UnitsConverter.Instance.GetDistance(position.y));

        // The scaled point is moved down by half the image height. With height 700 (2 px per unit)
        // and a centre at y 150, y becomes 300 - 350 = -50.
        position = position * _yardsToPixelsKoef - new Vector2(0, _ellipse.Height * 0.5f);

        var axisA = (isTotal ? 
            UnitsConverter.Instance.GetDistance(ellipseData.EllipseTotalAYards) : 
            UnitsConverter.Instance.GetDistance(ellipseData.EllipseCarryAYards)) * _yardsToPixelsKoef;
        
        var axisB = (isTotal ? 
            UnitsConverter.Instance.GetDistance(ellipseData.EllipseTotalBYards) : 
            UnitsConverter.Instance.GetDistance(ellipseData.EllipseCarryBYards)) * _yardsToPixelsKoef;
        // The stored angle is mirrored as 360 minus it, so 30 becomes 330.
        var angle = 360f - (isTotal? ellipseData.EllipseTotalAngle : ellipseData.EllipseCarryAngle);

        var color = Club.GetClubColorByIndex(index);

        var data = new EllipseData(axisA, axisB, angle, position);
        
        // The club colour is drawn at alpha 0.2 so that overlapping ellipses stay see-through.
        data.SetEliipseColor(new Color(color.r, color.g, color.b, 0.2f));

        return data;
    }
}
