/*
 * Draws a distance line toward a target: two arrow heads and a stretched square between them whose
 * texture scrolls. SetUp must run once first; it clones the arrow into a reversed second head and
 * caches the square's material. Present aims at lookAtTarget, measures the distance and lays the
 * pieces along local z. SoftAttach and ReAttach position the line relative to another object
 * without leaving it parented there.
 */
using UnityEngine;
using UnityEngine.UI;

public class DistanceLineManager : MonoBehaviour
{
    public GameObject arrow;
    public GameObject square;
    public GameObject lookAtTarget;

    GameObject arrow2;

    GameObject lastAttachee;
    Vector3 lastAttacheeOffset;

    private float lineWidth = 0.8f;
    private float segmentDepth = 1f;

    private float tractorOffset_MPS = 0.45f;
    private float tractorMarching = 0;

    private Material squareMaterial;

    void FixedUpdate ()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so the offset drops 0.45 texture
        // units per second and the pattern marches along the line.
        float tractorDelta = tractorOffset_MPS * Time.deltaTime;
        tractorMarching -= tractorDelta;
        square.GetComponent<Renderer>().material.SetTextureOffset( "_MainTex", new Vector2( 1.0f, tractorMarching ) );
    }

    public void SetUp()
    {
        arrow2 = InstantiateToParent( arrow, arrow.transform.parent.gameObject );
        arrow2.transform.localEulerAngles = new Vector3( arrow.transform.eulerAngles.x, 180, arrow.transform.eulerAngles.z );

        squareMaterial = square.GetComponent<Renderer>().material;

        arrow.SetActive( false );
        arrow2.SetActive( false );
        square.SetActive( false );
    }
    
    GameObject InstantiateToParent( GameObject prefab, GameObject parent )
    {
        GameObject rez = Instantiate<GameObject>( prefab ) as GameObject;
        rez.transform.parent = parent.transform;
        rez.transform.localPosition = Vector3.zero;
        return rez;
    }
    
    public void Present()
    {
        // After LookAt, local +z points at the target, so the z positions below reach toward it.
        this.gameObject.transform.LookAt( lookAtTarget.transform );
        arrow2.transform.localPosition = Vector3.zero;
        float measuredDistance;
        Vector3 diBeta = lookAtTarget.transform.position - arrow2.transform.position;
        measuredDistance = Mathf.Abs( diBeta.magnitude );

        arrow.transform.localScale = new Vector3( lineWidth, 1f, 1f );
        arrow2.transform.localScale = new Vector3( lineWidth, 1f, 1f );

        // For a distance of 20, arrow2 sits at z 19.5 and the square is centred at z 10. The
        // square's length is 20 - (1 + 1) = 18, because both arrow y scales were just set to 1.
        // The texture tiles 18 times, so the dashes keep their size.
        arrow2.transform.localPosition = new Vector3( 0, 0.01f, measuredDistance - (segmentDepth / 2f) );
        square.transform.localPosition = new Vector3( 0, 0.01f, measuredDistance / 2f );

        float squareScaleY = ( measuredDistance - ( arrow.transform.localScale.y + arrow2.transform.localScale.y ) );

        square.transform.localScale = new Vector3( lineWidth, squareScaleY, 1f );
        squareMaterial.SetTextureScale( "_MainTex", new Vector2( 1f, squareScaleY ) );

        this.gameObject.SetActive( true );

        arrow.SetActive( true );
        arrow2.SetActive( true );
        square.SetActive( true );
    }

    public void SoftAttach( GameObject attachee, Vector3 offset )
    {
        lastAttachee = attachee;
        lastAttacheeOffset = offset;
        ReAttach();
    }

    public void ReAttach()
    {
        // The line is parented first so the offset counts in the attachee's local space. It is
        // then given root.parent, which is null for any root, so it detaches to the top level; the
        // parent setter keeps its world position.
        this.transform.parent = lastAttachee.transform;
        this.transform.localPosition = Vector3.zero + lastAttacheeOffset;
        this.transform.parent = this.transform.root.parent;
    }

    public void Hide()
    {
        this.gameObject.SetActive( false );
        arrow.SetActive( false );
        // arrow2 exists only after SetUp.
        if ( arrow2 != null ) arrow2.SetActive( false );
        square.SetActive( false );
    }
}
