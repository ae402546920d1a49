/*
 * Drives the club-selection popup for a shot tracer, where one toggle is picked from a fixed list
 * of tracer clubs or from a row of compare slots. Init must run first: it links the popup to a
 * ClubPopUpManager and wires every toggle's click back to OnClubSelected. UpdateView runs each
 * time the popup is enabled or the manager reports a club change. It refreshes the compare button,
 * the compare labels, the tracer colours and finally the selected toggle. Picking a club only
 * raises OnClubSelectedEvent and hides the popup, and the selection itself follows through
 * UpdateView.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Utilities;

public class ClubSelectionPopup : MonoBehaviour
{
    [SerializeField] private GameObject _popupPanel;
    [SerializeField] private GameObject _saPopupPanel;
	[SerializeField] private GameObject _bmPopupPanel;
	[SerializeField] private GameObject _wmPopupPanel;
    [SerializeField] private Button _compareButton;
    [SerializeField] private ClubSelectionToggle[] _clubToggles;
    [SerializeField] private ClubSelectionToggle[] _clubCompareToggles;

    public Action<string> OnClubSelectedEvent;

    private ClubPopUpManager _clubPopUpManager;
    private ClubSelectionToggle _currentSelectedToggle;

    /// <summary>
    /// Hooked once here, so each compare click runs OnClubCompareButtonClick.
    /// </summary>
    private void Awake()
    {
        _compareButton.onClick.AddListener(OnClubCompareButtonClick);
    }

    private void OnEnable()
    {
        UpdateView();
    }

    /// <summary>
    /// Unsubscribes so the manager stops calling UpdateView on a destroyed popup.
    /// </summary>
    private void OnDestroy()
    {
        if (_clubPopUpManager != null)
            _clubPopUpManager.OnClubWasChanged -= UpdateView;
    }

    /// <summary>
    /// Only the panel matching the current game type is switched, and activating the object also
    /// runs OnEnable and so UpdateView.
    /// </summary>
    public void Show(bool show)
    {
        if (CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.SkillsAssessment)
            _saPopupPanel.SetActive(show);
		else if (CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.BagMapping)
			_bmPopupPanel.SetActive(show);
		else if (CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.WedgeMatrix)
			_wmPopupPanel.SetActive(show);
		else
            _popupPanel.SetActive(show);

        gameObject.SetActive(show);
    }

    /// <summary>
    /// Until this runs, _clubPopUpManager is null and UpdateView does nothing. Each toggle's own
    /// Init must run before EnableButton or SelectButton are used on it.
    /// </summary>
    public void Init(ClubPopUpManager clubManager)
    {
        _clubPopUpManager = clubManager;
        _clubPopUpManager.OnClubWasChanged += UpdateView;

        //tracer buttons
        foreach (ClubSelectionToggle toggle in _clubToggles)
        {
            toggle.Init();
            toggle.OnClubSelected = OnClubSelected;
            toggle.SetSelectionColor(Club.GetClubColorByIndex(0));
        }

        //compare tracer buttons
        foreach (ClubSelectionToggle toggle in _clubCompareToggles)
        {
            toggle.Init();
            toggle.OnClubSelected = OnClubSelected;
            toggle.SetSelectionColor(Club.GetClubColorByIndex(0));
        }

        _compareButton.interactable = (_currentSelectedToggle == null)||(CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.Practice);
    }

    public void ResetToNewSession()
    {
        foreach (ClubSelectionToggle toggle in _clubToggles)
            toggle.UnfixColors();
    }

    /// <summary>
    /// Labels are refreshed before OnClubWasChanged because it finds compare toggles by their label
    /// text.
    /// </summary>
    public void UpdateView()
    {
        if (_clubPopUpManager == null)
            return;

        UpdateCompareButton();

        UpdateCompareToggles();

        UpdateTogglesColors();

        OnClubWasChanged();
    }

    /// <summary>
    /// Enabled only in Practice, with a selected club that the manager reports as used, and while
    /// ClubCompareIdx is below 5.
    /// </summary>
    private void UpdateCompareButton()
    {
        _compareButton.interactable = (CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.Practice) && (_currentSelectedToggle != null) && _clubPopUpManager.WasClubUsed(_currentSelectedToggle.ClubName) && (_clubPopUpManager.ClubCompareIdx < 5);
    }

    private void UpdateCompareToggles()
    {
        ReadOnlyCollection<string> compareClubNames = _clubPopUpManager.CompareClubNames;

        for (int i = 0; i < _clubCompareToggles.Length; i++)
        {
            // Slots below ClubCompareIdx show a compare entry, and the rest are disabled and get
            // an empty label, so they never match a club name.
            if (_clubPopUpManager.ClubCompareIdx > i)
            {
                string compareClubName = compareClubNames[i];
                List<string> compareClubNamesMirror = compareClubNames.ToList().GetRange(0, i + 1);

                // The count includes slot i itself, so the suffix starts at 2: for names 7i, 7i,
                // slot 0 reads 7i#2 and slot 1 reads 7i#3.
                int usageIdx = compareClubNamesMirror.Count(s => s.Equals(compareClubName)) + 1;

                _clubCompareToggles[i].EnableButton(true, string.Format("{0}#{1}", compareClubNames[i], usageIdx));
            }
            else
                _clubCompareToggles[i].EnableButton(false);
        }
    }

    /// <summary>
    /// Works from the toggle selected by the previous OnClubWasChanged and does nothing while none
    /// is selected.
    /// </summary>
    private void UpdateTogglesColors()
    {
        if (_currentSelectedToggle != null)
        {
            int usedClubTracerIdx = _clubPopUpManager.GetClubTracerColorIndex(_currentSelectedToggle.ClubName);
            int curClubTracerIdx = Club.GetAdaptedColorIndex(usedClubTracerIdx);

            // A used club keeps its tracer colour on its toggle, and fixed toggles are skipped
            // below until ResetToNewSession unfixes the tracer toggles.
            if (_clubPopUpManager.WasClubUsed(_currentSelectedToggle.ClubName))
                _currentSelectedToggle.FixColors(Club.GetClubColorByIndex(curClubTracerIdx), Club.GetClubColorByIndex(curClubTracerIdx));

            _clubToggles.Where(toggle => !toggle.IsFixed).ForEach(toggle => toggle.SetSelectionColor(Club.GetClubColorByIndex(curClubTracerIdx)));
            _clubCompareToggles.Where(toggle => !toggle.IsFixed).ForEach(toggle => toggle.SetSelectionColor(Club.GetClubColorByIndex(curClubTracerIdx)));
        }
    }

    private void OnClubCompareButtonClick()
    {
        // The membership check comes first, so without access the upgrade window is shown even
        // when nothing is selected.
        if (!MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Module_ClubCompare))
        {
            MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(_compareButton.gameObject);
            return;
        }

        if ((_currentSelectedToggle == null)||(CGameManager.instance.currentGameType != CGameManager.GAME_RULES_TYPE.Practice))
            return;

        _clubPopUpManager.OnClubCompareButtonClick(_currentSelectedToggle.ClubName);

        UpdateView();
    }

    /// <summary>
    /// The toggle passes null when it is already on, which is reported as UNDEFINED.
    /// _currentSelectedToggle is not changed here.
    /// </summary>
    private void OnClubSelected(ClubSelectionToggle toggle)
    {
        if (_currentSelectedToggle == toggle)
            return;

        UpdateCompareButton();

        if (OnClubSelectedEvent != null)
            OnClubSelectedEvent(toggle == null ? "UNDEFINED" : toggle.ClubName);

        Show(false);
    }

    private void OnClubWasChanged()
    {
        string curClubName = CGameManager.instance.GetCurrentClubName();

        // Both spellings of the undefined name clear the selection.
        if (curClubName.Equals("UNDEFINED") || curClubName.Equals("Undefined"))
        {
            if (_currentSelectedToggle != null)
                _currentSelectedToggle.SelectButton(false);

            _currentSelectedToggle = null;
            return;
        }

        // Tracer toggles are searched before compare toggles. If neither matches, the previous
        // selection is kept.
        ClubSelectionToggle tracerClubToggle = _clubToggles.FirstOrDefault(toggle => toggle.ClubName.Equals(curClubName));

        if (tracerClubToggle != null)
        {
            _currentSelectedToggle = tracerClubToggle;
            _currentSelectedToggle.SelectButton(true);
            return;
        }

        ClubSelectionToggle compareClubToggle = _clubCompareToggles.FirstOrDefault(toggle => toggle.ClubName.Equals(curClubName));

        if (compareClubToggle != null)
        {
            _currentSelectedToggle = compareClubToggle;
            _currentSelectedToggle.SelectButton(true);
            return;
        }
    }
}
