/*
 * A toggle row in the results list that shows one club's colour, name and average distance, or an
 * N/A placeholder after Reset. Changes to the toggle are passed on through OnToggled, together
 * with the club setup, only while a setup is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class BagMappingResultsClubView : MonoBehaviour
{
    [SerializeField]
    private Image _clubColorSprite;
    [SerializeField]
    private Text _clubNameLabel;
    [SerializeField]
    private Text _avgDistanceLabel;
    [SerializeField]
    private Text _naLabel;

    public Action<bool, BagMappingPointSetup> OnToggled;
    private BagMappingPointSetup _pointSetup;
    private Toggle _toggle;

    private void Awake()
    {
        _toggle = GetComponent<Toggle>();
        _toggle.onValueChanged.AddListener(OnToggleChanged);
    }

    private void OnDestroy()
    {
        _toggle.onValueChanged.RemoveListener(OnToggleChanged);
    }

    public void Setup(BagMappingPointSetup setup, Color clubColor, bool isTotal)
    {
        _pointSetup = setup;

        _clubColorSprite.gameObject.SetActive(true);
        _avgDistanceLabel.gameObject.SetActive(true);
        _naLabel.gameObject.SetActive(false);
        _clubNameLabel.gameObject.SetActive(true);

        _clubNameLabel.text = setup.ClubName;
        // Shows AvgTotal or AvgCarry with no decimals, followed by the short unit name; reading
        // either value calculates the setup if needed.
        _avgDistanceLabel.text = $"{(isTotal ? setup.AvgTotal : setup.AvgCarry):F0} {UnitsConverter.CurrentDistanceUnitsShort}";
        _clubColorSprite.color = clubColor;

        GetComponent<Toggle>().interactable = true;
    }

    public void Reset()
    {
        _clubColorSprite.gameObject.SetActive(false);
        _avgDistanceLabel.gameObject.SetActive(false);
        _naLabel.gameObject.SetActive(true);
        _clubNameLabel.gameObject.SetActive(false);
        // The setup is cleared before the toggle is switched off, so the resulting change event is
        // not passed on to OnToggled.
        _pointSetup = null;
        GetComponent<Toggle>().interactable = false;

        // If Reset runs before Awake has cached the toggle, switching isOn off is skipped.
        if (_toggle != null)
        {
            _toggle.isOn = false;
        }
    }

    private void OnToggleChanged(bool isOn)
    {
        if (OnToggled != null && _pointSetup != null)
        {
            OnToggled.Invoke(_toggle.isOn, _pointSetup);
        }
    }
}
