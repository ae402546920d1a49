using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Legend entry of one plotted shot (or average) on the shot-history graph. A click toggles the
/// highlight of its curves.
/// </summary>
public class ShotHistoryShotGraphButton : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private Image _selectionImage;
    [SerializeField] private Text _label;

    private Color _selectionColor = Color.white;
    private bool _isSelected;
    private ShotHistoryRowView _rowView;
    private Action<bool, ShotHistoryRowView> _onSelected;

    /// <summary>
    /// The colour of the entry while it is highlighted.
    /// </summary>
    public Color SelectionColor
    {
        set
        {
            _selectionColor = value;
            UpdateView();
        }
    }

    public void Init(ShotHistoryRowView rowView, Action<bool, ShotHistoryRowView> onSelected)
    {
        _rowView = rowView;
        _onSelected = onSelected;
        _label.text = rowView.IsAvg ? ShotHistoryRowView.AvgShotNumber : "SHOT " + rowView.ShotNumber;
        _button.onClick.AddListener(OnButtonClick);
        UpdateView();
    }

    private void OnButtonClick()
    {
        _isSelected = !_isSelected;
        UpdateView();
        _onSelected?.Invoke(_isSelected, _rowView);
    }

    private void UpdateView()
    {
        _selectionImage.color = _isSelected ? _selectionColor : Color.clear;
    }
}
