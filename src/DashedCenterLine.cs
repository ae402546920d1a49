/*
 * Places a dashed line at startup. It snaps to the anchor object if one is set and pins the height
 * at 0.1. The first dash is then shifted so it begins at this origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class DashedCenterLine : MonoBehaviour
{
    public GameObject initialAnchorPositionObj;

    public GameObject dashedObjOrig;

    void Start ()
    {
        if ( initialAnchorPositionObj != null )
        {
            this.gameObject.transform.position = initialAnchorPositionObj.transform.position;
        }
        this.gameObject.transform.position = new Vector3( this.gameObject.transform.position.x, 0.1f, this.gameObject.transform.position.z );
        // to start new '1st' dash at 'this' position..
        dashedObjOrig.transform.localPosition = Vector3.zero;
        { 
            // Uses half the y scale as the z offset, so a scale of 2 gives z 1.
            float durgin_half = dashedObjOrig.transform.localScale.y / 2f;
            dashedObjOrig.transform.localPosition = new Vector3( 0, 0, durgin_half );
        }
    }
}
