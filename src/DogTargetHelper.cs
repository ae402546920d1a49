/*
 * Tests whether a shot point falls inside a bent strip target whose geometry comes from float
 * properties of the renderer's material. It also writes the shot into that material. The strip has
 * Width and is centred on x 0.5. It starts with a circle, runs straight for the first-bone length,
 * and then turns by Angle degrees into a second leg that ends in another circle. The second leg's
 * length is limited by 1 along y and by the horizontal limit along x.
 */
using UnityEngine;

public class DogTargetHelper : MonoBehaviour
{
    private Material _dogTargetMaterial;

    public bool CheckTarget(float ShootX, float ShootY)
    {
        // Reading Renderer.material gives this renderer its own material instance, so the values
        // set here affect only this object.
        _dogTargetMaterial = GetComponent<Renderer>().material;
        
        bool IsfullySolver = false;
        float Distance = _dogTargetMaterial.GetFloat("_Distance");
        float Width = _dogTargetMaterial.GetFloat("_Width");
        float BorderTextureWidth = _dogTargetMaterial.GetFloat("_BorderTextureWidth");
        float FirstBoneLenght = _dogTargetMaterial.GetFloat("_FirsBoneLength");
        float Angle = _dogTargetMaterial.GetFloat("_Angle");
        float HorizontalLimit = _dogTargetMaterial.GetFloat("_TargetHorizontalLimit");
        float VerticalLimit = _dogTargetMaterial.GetFloat("_TargetVerticalLimit");

        // The shot point is written into the material's test properties whatever the result.
        _dogTargetMaterial.SetFloat("_TestShootX", ShootX);
        _dogTargetMaterial.SetFloat("_TestShootY", ShootY);

        // Distance is moved forward by half the width plus the border, so it marks the centre of
        // the start circle.
        Distance += Width / 2f + BorderTextureWidth;
        
        float shootX = ShootX;
        float shootY = ShootY;
        
        float mainCenterX = 0.5f;
        
        // The vertical reach left for the second leg is 1 minus the first bone, the start offset,
        // the end circle's half width and border, and the vertical limit.
        float bone1Lenght = 1f - FirstBoneLenght - Distance- Width/2f - BorderTextureWidth- VerticalLimit;
        // Dividing by cos turns the vertical reach into the length along Angle. For example, a
        // reach of 0.2 at 60 degrees gives 0.4.
        float bone2Lenght = bone1Lenght/Mathf.Cos(Mathf.Deg2Rad  * Angle);
        // If the leg would run sideways past the horizontal limit, it is shortened so its x reach
        // equals the allowed space on that side.
        if(bone2Lenght * Mathf.Sin(Mathf.Abs(Mathf.Deg2Rad  * Angle)) > 0.5 - HorizontalLimit - Width / 2f - BorderTextureWidth)
        {
            bone2Lenght = (0.5f - HorizontalLimit - Width / 2f - BorderTextureWidth)/Mathf.Sin(Mathf.Abs(Mathf.Deg2Rad  * Angle));
        }

        // Squared distance to the start circle centre. It is compared with testX2, the squared
        // radius, so no square root is needed.
        float testX = (shootX - mainCenterX) * (shootX - mainCenterX) + (shootY - Distance) * (shootY - Distance);

        // Squared distance to the end circle centre at the tip of the second leg.
        float testX1 = (shootX - mainCenterX - Mathf.Sin(Mathf.Deg2Rad * Angle) * bone2Lenght) * (shootX - mainCenterX - Mathf.Sin(Mathf.Deg2Rad * Angle) * bone2Lenght) + (shootY - Distance - FirstBoneLenght - Mathf.Cos(Mathf.Deg2Rad * Angle) * bone2Lenght) * (shootY - Distance - FirstBoneLenght - Mathf.Cos(Mathf.Deg2Rad * Angle) * bone2Lenght);
        float testX2 = Width / 2f * (Width / 2f);

        // testY1 is the line across the leg's far end. testY2 bisects the bend using tan of half
        // Angle. testY3 and testY4 are the leg's two side edges, offset from its centre line by
        // half the width.
        float testY1 = Distance + FirstBoneLenght + bone2Lenght * Mathf.Cos(Mathf.Deg2Rad  * Angle) - (shootX-mainCenterX-bone2Lenght*Mathf.Sin(Mathf.Deg2Rad * Angle)) * Mathf.Tan(Mathf.Deg2Rad * Angle);
        float testY2 = Distance + FirstBoneLenght - (shootX - mainCenterX) * Mathf.Tan(Mathf.Deg2Rad * (Angle) / 2f);

        float testY3 = (shootX - mainCenterX - Mathf.Cos(Mathf.Deg2Rad * Angle) * Width / 2f) * Mathf.Tan(Mathf.Deg2Rad * (90 - Angle)) + Distance + FirstBoneLenght - Mathf.Sin(Mathf.Deg2Rad * Angle) * Width / 2f;

        float testY4 = (shootX - mainCenterX + Mathf.Cos(Mathf.Deg2Rad * Angle) * Width / 2f) * Mathf.Tan(Mathf.Deg2Rad * (90 - Angle)) + Distance + FirstBoneLenght + Mathf.Sin(Mathf.Deg2Rad * Angle) * Width / 2f;

        // Abs(Angle)/Angle is the sign of the bend, so it flips the side tests for left bends. At
        // Angle 0 it evaluates to NaN, so that clause is always false, and the straight strip runs
        // on through the second leg to the end circle instead.
        if(testX <= testX2 || testX1 <= testX2 || (shootY *Mathf.Abs(Angle)/Angle > testY3 * Mathf.Abs(Angle) / Angle && shootY * Mathf.Abs(Angle) / Angle < testY4 * Mathf.Abs(Angle) / Angle && shootY < testY1 && shootY > testY2) || (shootX > mainCenterX - Width / 2f && shootX < mainCenterX+Width/2f && shootY > Distance && shootY < (Angle == 0f ? testY1 : testY2)))
        {
            // A hit is any of these: either end circle, the bent leg between its sides and between
            // the bend line and end line, or the straight strip from Distance up to the bend line.
            IsfullySolver = true;
        }

        return IsfullySolver;
    }
}
