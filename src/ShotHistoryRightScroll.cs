using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fixed right column of one club group in the shot-history table: a delete button per shot
/// row, then an empty item beside the average row, kept index-aligned with the group's rows.
/// </summary>
public class ShotHistoryRightScroll : MonoBehaviour
{
    [SerializeField] private Button _deleteButtonPrefab;
    [SerializeField] private GameObject _avgItem;

    /// <summary>
    /// Called with the shot number of the delete button pressed.
    /// </summary>
    public Action<int> OnDeleteShotAction;

    private readonly List<Button> _deleteButtons = new List<Button>();

    public void CreateDeleteButton(int number)
    {
        Button button = Instantiate(_deleteButtonPrefab, _deleteButtonPrefab.transform.parent);
        button.name = "DeleteShot" + number;
        button.onClick.AddListener(() => OnDeleteShotAction?.Invoke(number));
        button.gameObject.SetActive(true);
        _deleteButtons.Add(button);
    }

    public void ShowItem(int index, bool show)
    {
        _deleteButtons[index].gameObject.SetActive(show);
    }

    public void DeleteItem(int index)
    {
        Destroy(_deleteButtons[index].gameObject);
        _deleteButtons.RemoveAt(index);
    }

    /// <summary>
    /// Puts the average row's item after the delete buttons.
    /// </summary>
    public void UpdateAvgItem()
    {
        _avgItem.transform.SetAsLastSibling();
    }
}
