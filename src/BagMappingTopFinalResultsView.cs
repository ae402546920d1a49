/*
 * Top-down variant of the side results view that reuses its draw pipeline with isSideView false,
 * so distance runs up the graph's height. It adds labels for side angle, shot shape and offline
 * tendency, and an axis texture with a grid line at each tick. UpdateView fills the extra labels
 * and then calls the base, and the base reaches this class's DrawGraph override.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BagMappingTopFinalResultsView : BagMappingSideFinalResultsView
{
    [Header("Top View Values")]
    [SerializeField] private Text _sideAngleTendency;
    [SerializeField] private Text _shotShapeTendency;
    [SerializeField] private Text _offlineTendencyValue;
    [SerializeField] private Text _offlineTendencyUnits;
    [SerializeField] private Text _offlineTendencyStringValue;
    [SerializeField] private GameObject _axisMarker;
    [SerializeField] private CoordinateAxisTextureUGUI _axisTexture;

    public override void Deinit()
    {
        base.Deinit();
        // The axis texture is released here, on top of the base's unsubscribe.
        _axisTexture.CleanUp();
    }

    protected override void UpdateView()
    {
        _sideAngleTendency.text = _gameData.AvgSideAngleString;
        _shotShapeTendency.text = _gameData.AvgTendencyString;

        _offlineTendencyValue.text = UnitsConverter.Instance.GetDistance(_gameData.AvgOffline).ToString("F1");
        _offlineTendencyUnits.text = UnitsConverter.CurrentDistanceUnitsShort;
        
        _offlineTendencyStringValue.text = string.Format(", {0}", BagMappingPointSetup.GetOfflineString(_gameData.AvgOffline));

        base.UpdateView();
    }

    protected override void DrawGraph()
    {
        ClearObjects();

        DrawGraphAxises(false);

        DrawGraphLines(false);

        DrawShotMarkers(false);
        
        DrawBadGapAreas(false);
    }

    protected override void DrawGraphAxises(bool isSideView = true)
    {
        var maxCarry = _gameData.Points.Max(setup => _gameData.IsTotalSelected ? setup.AvgTotal : setup.AvgCarry);
        var exactIndex = maxCarry / GraphStep;
        var gridNumber = Mathf.RoundToInt(exactIndex);
        if (gridNumber < exactIndex)
        {
            gridNumber++;
        }

        _graphEndDistance = gridNumber * GraphStep;
        // No spare step is added here, so the end distance maps exactly to the full height: a 175
        // end on a 350-pixel rect gives 2 pixels per unit.
        yardsToPixelsCoef = (isSideView ? _graphTransform.rect.width : _graphTransform.rect.height) / _graphEndDistance;
        // Tick distances collected for the axis texture, e.g. 25, 50 … 175 for seven ticks.
        var gridMarkers = new int[gridNumber];
        for (int i = 1; i <= gridNumber; i++)
        {
            var go = Instantiate(_axisMarker.gameObject, _axisMarker.transform.parent);
            go.transform.GetChild(1).GetComponent<Text>().text = (i * GraphStep).ToString();
            (go.transform as RectTransform).anchoredPosition = new Vector2(0, i * GraphStep * yardsToPixelsCoef);
            go.SetActive(true);
            gridMarkers[i - 1] = i * GraphStep;
            _objForClear.Add(go);
        }

        // The texture is redrawn at the rect's pixel size over the range 0 to the end distance,
        // with vertical direction, white color and a value of 2.
        _axisTexture.DrawTexture((int)_graphTransform.rect.width, (int)_graphTransform.rect.height, 0, _graphEndDistance, gridMarkers, CoordinateAxisTextureUGUI.AxisDirection.Vertical, Color.white, 2);
    }
}
