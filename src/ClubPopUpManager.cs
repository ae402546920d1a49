using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

/// <summary>
/// The club in play. The player picks it in the club selection popup, or a game sets it; every
/// shot is hit with it. In Practice up to five compare slots repeat a used club ("7I#2") so that a
/// second run of shots with it can be told apart.
/// </summary>
public class ClubPopUpManager : MonoBehaviour
{
    private const int MaxCompareClubs = 5;

    [SerializeField]
    private ClubSelectionPopup _clubSelectionPopup;
    [SerializeField]
    private ClubSelectionButton _clubSelectionButton;

    private readonly List<string> _compareClubNames = new List<string>();

    public event Action OnClubWasChanged;

    public string CurrentClubName { get; private set; }

    public int ClubCompareIdx
    {
        get { return _compareClubNames.Count; }
    }

    public ReadOnlyCollection<string> CompareClubNames
    {
        get { return _compareClubNames.AsReadOnly(); }
    }

    private void Awake()
    {
        CurrentClubName = Club.UndefinedClubName;
    }

    private void Start()
    {
        _clubSelectionPopup.Init(this);
        _clubSelectionPopup.OnClubSelectedEvent += SetClub;
        _clubSelectionPopup.Show(false);
        _clubSelectionButton.SetClub(CurrentClubName);
    }

    /// <summary>
    /// The HUD's club button opens the popup.
    /// </summary>
    public void ShowClubSelectionPopup()
    {
        _clubSelectionPopup.Show(true);
    }

    /// <summary>
    /// Makes the club the one in play; "UNDEFINED" means none.
    /// </summary>
    public void SetClub(string clubName)
    {
        CurrentClubName = clubName;
        _clubSelectionButton.SetClub(clubName);

        if (OnClubWasChanged != null)
        {
            OnClubWasChanged();
        }
    }

    /// <summary>
    /// Index of the club's tracer colour: clubs get colours in the order they are first hit in
    /// the session, and a club not hit yet gets the next one.
    /// </summary>
    public int GetClubTracerColorIndex(string clubName)
    {
        List<string> usedClubs = GetUsedClubs();
        int index = usedClubs.IndexOf(clubName);
        return index >= 0 ? index : usedClubs.Count;
    }

    public bool WasClubUsed(string clubName)
    {
        return GetUsedClubs().Contains(clubName);
    }

    /// <summary>
    /// Opens the next compare slot for the club, while one is free; Club Compare is a membership
    /// feature.
    /// </summary>
    public void OnClubCompareButtonClick(string clubName)
    {
        if (!MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Module_ClubCompare))
        {
            return;
        }

        if (ClubCompareIdx < MaxCompareClubs)
        {
            _compareClubNames.Add(clubName);
        }
    }

    /// <summary>
    /// A new session: the compare slots are emptied and the tracer colours start over.
    /// </summary>
    public void ResetToNewSession()
    {
        _compareClubNames.Clear();
        _clubSelectionPopup.ResetToNewSession();
        _clubSelectionPopup.UpdateView();
    }

    private List<string> GetUsedClubs()
    {
        return CFlightDataStorage.instance.GetFlights().Select(flight => flight.clubName).Distinct().ToList();
    }
}
