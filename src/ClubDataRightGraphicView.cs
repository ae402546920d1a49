/*
 * Shows swing path and face to path as radial sectors and rotated lines, mirrored for left-handed
 * players. The swing path rotation also turns the grid and the face-to-path sectors. Face to path
 * is then drawn relative to that rotation, and the club graphic follows the combined angle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClubDataRightGraphicView : ClubDataGraphicBase {

    [SerializeField] private Transform[] _verticalGrid;

    [SerializeField] private Image _swingPathSectorPositive;
    [SerializeField] private Image _swingPathSectorNegative;
    [SerializeField] private Transform _swingPathLine;
    [SerializeField] private Image _faceToPathSectorPositive;
    [SerializeField] private Image _faceToPathSectorNegaitive;
    [SerializeField] private Transform _faceToPathLine;

    public void UpdateView(float swingPath, float faceToPath, bool isLefty) {

        // Uses the opposite sign from the loft view: a right-handed swing path of 3 turns by -3
        // degrees.
        Quaternion rot = Quaternion.Euler(0, 0, isLefty ? swingPath : -swingPath);

        float swingPathNormalized = swingPath / 360f;
        // The sector named Negative fills for a positive swing path and the one named Positive for
        // a negative one, so at most one is non-zero.
        _swingPathSectorNegative.fillOrigin = isLefty ? 1 : 3;
        _swingPathSectorNegative.fillClockwise = !isLefty;
        _swingPathSectorNegative.fillAmount = swingPathNormalized < 0 ? 0 : swingPathNormalized;

        _swingPathSectorPositive.fillOrigin = isLefty ? 1 : 3;
        _swingPathSectorPositive.fillClockwise = isLefty;
        _swingPathSectorPositive.fillAmount = swingPathNormalized > 0 ? 0 : Mathf.Abs(swingPathNormalized);

        _swingPathLine.localRotation = rot;
        foreach (Transform verticalGridLine in _verticalGrid) {
            verticalGridLine.localRotation = rot;
        }

        _faceToPathSectorPositive.transform.localRotation = rot;
        _faceToPathSectorNegaitive.transform.localRotation = rot;

        float faceToPathNormalized = faceToPath / 360f;
        _faceToPathSectorNegaitive.fillClockwise = !isLefty;
        _faceToPathSectorNegaitive.fillAmount = faceToPathNormalized < 0 ? 0 : faceToPathNormalized;

        _faceToPathSectorPositive.fillClockwise = isLefty;
        _faceToPathSectorPositive.fillAmount = faceToPathNormalized > 0 ? 0 : Mathf.Abs(faceToPathNormalized);

        // Composed with the path rotation: a right-handed path of 3 and face to path of 2 turn the
        // line and the club by -5 degrees.
        _faceToPathLine.localRotation = rot * Quaternion.Euler(0, 0, isLefty ? faceToPath : -faceToPath);
        _activeClub.localRotation = rot * Quaternion.Euler(0, 0, isLefty ? faceToPath : -faceToPath);
    }

}
