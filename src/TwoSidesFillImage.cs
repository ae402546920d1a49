/// <summary>
/// Two-sided counterpart of CircularFillImage: the same fill animation, which its material draws
/// from the centre out to both sides.
/// </summary>
public class TwoSidesFillImage : CircularFillImage
{
}
