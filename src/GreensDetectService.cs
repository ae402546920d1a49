/*
 * Decides whether a ball position counts as on the green. It uses one of three tests: a camera
 * pixel test through CameraFairwayDetect, a lookup in a normalised target space through
 * DogTargetHelper, or a downward raycast that reads the alpha of the hit mesh's main texture.
 * Positions in feet, relative to a ball origin, are converted to scene metres first. The current
 * game type and the practice-area settings decide which test applies.
 */
using System;
using UnityEngine;

public class GreensDetectService : MonoBehaviour
{
    [SerializeField]
    private float _detectHeight;
    [SerializeField]
    private Vector3 _ballZeroPos = new Vector3(118.5399f, 0.06167692f, 0);
    [SerializeField]
    private CameraFairwayDetect _fairwayDetect;
    [SerializeField]
    private DogTargetHelper _dogTargetHelper;

    private const float DogTargetXZeroPos = -64.34f;
    private const float DogTargetSize = 365.76f;

    private Ray _lastRay;

    /// <summary>
    /// Asynchronous variant. The answer reaches the callback on a later frame, once
    /// CameraFairwayDetect has rendered.
    /// </summary>
    public void CheckIsGreen(Vector3 pos, Action<bool> callback)
    {
        _fairwayDetect.Detect(pos, callback);
    }

    public bool CheckIsGreen(double posXfeet, double posZfeet)
    {
        var gameType = CGameManager.instance.currentGameType;
        // These game types never report a green.
        if (gameType == CGameManager.GAME_RULES_TYPE.BagMapping
            || gameType == CGameManager.GAME_RULES_TYPE.WedgeMatrix
            || gameType == CGameManager.GAME_RULES_TYPE.Bullseye
            || gameType == CGameManager.GAME_RULES_TYPE.ClosestToPin
            || gameType == CGameManager.GAME_RULES_TYPE.LongDrive)
        {
            return false;
        }
        else if (CGameManager.instance.UiHolder.PracticeAreaSettingsView.IsFairwayEnabled)
        {
            Vector3 posMeters = ConvertFromFeetToMeters(posXfeet, posZfeet);
            Vector2 dogPos = ConvertToRelativePos(posMeters);
            // Negated here, so a point counts as green when the helper does not report it as a
            // target. CheckIsHit returns the helper's result directly.
            return !_dogTargetHelper.CheckTarget(dogPos.x, dogPos.y);
        }
        else if (CGameManager.instance.UiHolder.PracticeAreaSettingsView.IsPracticeGreenEnabled)
        {
            return true;
        }
        else
        {
            // Otherwise falls back to the raycast texture test.
            return CheckIsHit(ConvertFromFeetToMeters(posXfeet, posZfeet));
        }
    }

    public bool CheckIsHit(Vector3 pos)
    {
        if (CGameManager.instance.UiHolder.PracticeAreaSettingsView.IsFairwayEnabled)
        {
            Vector2 dogPos = ConvertToRelativePos(pos);
            return _dogTargetHelper.CheckTarget(dogPos.x, dogPos.y);
        }

        // Raycast from top to detect texture pixel

        _lastRay = new Ray(new Vector3(pos.x, _detectHeight, pos.z), Vector3.down);
        RaycastHit hit;

        // The ray starts at _detectHeight and reaches only 3 units down, so the surface must lie
        // in that band and on the named layer.
        if (Physics.Raycast(_lastRay, out hit, 3f, LayerMask.GetMask("Driving Range Environment")))
        {
            var renderer = hit.transform.gameObject.GetComponent<MeshRenderer>();
            if (renderer != null)
            {
                var tex = (renderer.material.GetTexture("_MainTex") as Texture2D);
                if (tex == null)
                {
                    return false;
                }
                // Scales the UV hit coordinates to texel indices. GetPixel needs a CPU-readable
                // texture.
                int xPos = Mathf.RoundToInt(tex.width * hit.textureCoord.x);
                int yPos = Mathf.RoundToInt(tex.height * hit.textureCoord.y);

                var color = tex.GetPixel(xPos, yPos);
                // Only a texel whose alpha NearEquals 1 (precision argument 4) counts as a hit.
                if (color.a.NearEquals(1f, 4))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private Vector3 ConvertFromFeetToMeters(double posXfeet, double posZfeet)
    {
        // Uses 0.3048 metres per foot, and y stays at the origin's height. For example, 10 ft
        // along x adds 3.048 to the origin's x.
        return _ballZeroPos + new Vector3((float)posXfeet * 0.3048f, 0, (float)posZfeet * 0.3048f);
    }

    public Vector2 ConvertToRelativePos(Vector3 posMeters)
    {
        // Offsets x by DogTargetXZeroPos and divides both axes by DogTargetSize. The default ball
        // origin x of 118.5399 gives (118.5399 + 64.34) / 365.76 ≈ 0.5, so the origin maps to
        // (0.5, 0).
        float x = (posMeters.x - DogTargetXZeroPos) / DogTargetSize;
        float y = posMeters.z / DogTargetSize;
        return new Vector2(x, y);
    }
}
