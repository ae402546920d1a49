/*
 * Shows dynamic loft and angle of attack as radial sector fills and rotated lines, mirrored for
 * left-handed players. Degrees turn into fill by dividing by 360, and the base class's club
 * graphic turns with the loft.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClubDataLeftGraphicView : ClubDataGraphicBase {

    [SerializeField] private Image _dynamicLoftSector;
    [SerializeField] private Transform _dynamicLoftLine;


    [SerializeField] private Image _angleOfAttackSectorPositive;
    [SerializeField] private Image _angleOfAttackSectorNegaitive;
    [SerializeField] private Transform _angleOfAttackLine;

    public void UpdateView(float dynamicLoft, float angleOfAttack, bool isLefty) {

        var rot = Quaternion.Euler(0, 0, isLefty ? -dynamicLoft : dynamicLoft);

        float dynamicLoftNormalized = dynamicLoft / 360f;
        _dynamicLoftSector.fillClockwise = isLefty;
        // A negative loft shows no sector; 18 degrees fills 0.05 of the circle.
        _dynamicLoftSector.fillAmount = dynamicLoftNormalized < 0 ? 0 : dynamicLoftNormalized;
        _dynamicLoftLine.localRotation = rot;

        float angleOfAttackNormalized = angleOfAttack / 360f;
        _angleOfAttackSectorNegaitive.fillClockwise = !isLefty;
        // For lefty the fill starts from the opposite side and runs the other way, mirroring the
        // sector.
        _angleOfAttackSectorNegaitive.fillOrigin = isLefty ? 3 : 1;
        // Angle of attack is split by sign: only one of the two sectors can be non-zero at a time.
        _angleOfAttackSectorNegaitive.fillAmount = angleOfAttackNormalized > 0 ? 0 : Mathf.Abs(angleOfAttackNormalized);

        _angleOfAttackSectorPositive.fillClockwise = isLefty;
        _angleOfAttackSectorPositive.fillOrigin = isLefty ? 3 : 1;
        _angleOfAttackSectorPositive.fillAmount = angleOfAttackNormalized < 0 ? 0 : Mathf.Abs(angleOfAttackNormalized);

        _angleOfAttackLine.localRotation = Quaternion.Euler(0, 0, isLefty ? -angleOfAttack : angleOfAttack);

        _activeClub.localRotation = rot;
    }
}
