/*
 * MonoBehaviour for the long-drive big boards: Create instantiates its prefab from Resources,
 * Start moves it to the serialized start position, and DestroyView removes it.
 */
using UnityEngine;

public class LongDriveBigboardsView : MonoBehaviour
{
    private const string PrefabPath = "LongDrive/LongDriveChallengeBigboards";
    [SerializeField]
    private Vector3 _initPosition;

    public static LongDriveBigboardsView Create()
    {
        GameObject prefab = Instantiate(Resources.Load<GameObject>(PrefabPath));
        return prefab.GetComponent<LongDriveBigboardsView>();
    }

    public void DestroyView()
    {
        Destroy(gameObject);
    }

    void Start()
    {
        this.transform.position = _initPosition; 
    }
}
