/*
 * Shows one of five club graphics for a club name and poses it for the player's hand. SetClub
 * hides all five, maps the name through Club to a type string, activates the matching transform as
 * _activeClub, mirrors it on x for left-handers and sets its z rotation. Rest angles are read
 * once, lazily, by Init, when GetDefaultClubRotation first runs.
 */
using UnityEngine;
using ClubData = Club;

public class ClubDataGraphicBase : MonoBehaviour
{
    [SerializeField] private Transform _driverClub;
    [SerializeField] private Transform _woodClub;
    [SerializeField] private Transform _hybridClub;
    [SerializeField] private Transform _ironClub;
    [SerializeField] private Transform _putterClub;

    /// <summary>
    /// Keeps its previous value when the type is null or matches no case, so the scale and rotation
    /// below then land on the previously shown club.
    /// </summary>
    protected Transform _activeClub;

    float driverDefaultAngle;
    float woodDefaultAngle;
    float hybridDefaultAngle;
    float ironDefaultAngle;
    float putterDefaultAngle;

    bool _isInited;

    /// <summary>
    /// Stores each rest angle as the negated world z euler of the club's first child. eulerAngles
    /// runs from 0 to 360, so z 30 gives -30, and z 350 gives -350, the same turn as +10. The flag
    /// turns later calls into no-ops, so the children are never re-read.
    /// </summary>
    private void Init()
    {
        if (_isInited)
            return;

        driverDefaultAngle = -_driverClub.GetChild(0).rotation.eulerAngles.z;
        woodDefaultAngle = -_woodClub.GetChild(0).rotation.eulerAngles.z;
        hybridDefaultAngle = -_hybridClub.GetChild(0).rotation.eulerAngles.z;
        ironDefaultAngle = -_ironClub.GetChild(0).rotation.eulerAngles.z;
        putterDefaultAngle = -_putterClub.GetChild(0).rotation.eulerAngles.z;

        _isInited = true;
    }

    public void SetClub(string clubName, bool isLefty)
    {
        SetClubImage(clubName, isLefty);
    }

    private void SetClubImage(string clubName, bool isLefty)
    {
        _driverClub.gameObject.SetActive(false);
        _woodClub.gameObject.SetActive(false);
        _hybridClub.gameObject.SetActive(false);
        _ironClub.gameObject.SetActive(false);
        _putterClub.gameObject.SetActive(false);

        var clubID = ClubData.GetClubIDFromName(clubName);
        var clubType = ClubData.GetTypeFromID(clubID);

        if (clubType != null)
        {
            switch (clubType)
            {
                // Undefined falls back to the driver graphic, and the wedge types below share the
                // iron graphic.
                case "Undefined":
                case "Driver":
                    _activeClub = _driverClub;
                    _driverClub.gameObject.SetActive(true);
                    break;
                case "Wood":
                    _activeClub = _woodClub;
                    _woodClub.gameObject.SetActive(true);
                    break;
                case "Hybrid":
                    _activeClub = _hybridClub;
                    _hybridClub.gameObject.SetActive(true);
                    break;
                case "Iron":
                case "Wedge":
                case "Sand Wedge":
                    _activeClub = _ironClub;
                    _ironClub.gameObject.SetActive(true);
                    break;
                case "Putter":
                    _activeClub = _putterClub;
                    _putterClub.gameObject.SetActive(true);
                    break;
            }
        }
        _activeClub.localScale = new Vector3(isLefty ? -1 : 1, 1, 1);
        // GetDefaultClubRotation runs before this assignment, so on the first call Init reads the
        // children after the new x scale but before this rotation. A lefty gets the negated angle:
        // a rest of -30 becomes 30, to match the mirror.
        _activeClub.localRotation = Quaternion.Euler(0f, 0f, isLefty ? GetDefaultClubRotation() * -1f : GetDefaultClubRotation());
    }

    private float GetDefaultClubRotation()
    {
        if (!_isInited)
            Init();

        if (_activeClub == _driverClub) return driverDefaultAngle;
        if (_activeClub == _woodClub) return woodDefaultAngle;
        if (_activeClub == _hybridClub) return hybridDefaultAngle;
        if (_activeClub == _ironClub) return ironDefaultAngle;
        if (_activeClub == _putterClub) return putterDefaultAngle;

        return 0f;
    }
}
