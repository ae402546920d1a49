/*
 * Long-drive fairway markup with one marking per difficulty width. Create instantiates it from
 * Resources. Awake subscribes to unit changes and applies the current units at once, and OnDestroy
 * unsubscribes.
 */
using UnityEngine;

public class LongDriveMarkupView : MonoBehaviour
{
    private const string PrefabPath = "LongDrive/LongDriveMarkups";
    [SerializeField]
    private GameObject _50yardsMarkup;
    [SerializeField]
    private GameObject _75yardsMarkup;
    [SerializeField]
    private GameObject _100yardsMarkup;

    private const float _originZOffset = 200;

    public static LongDriveMarkupView Create()
    {
        GameObject prefab = Instantiate(Resources.Load<GameObject>(PrefabPath));
        return prefab.GetComponent<LongDriveMarkupView>();
    }

    void  Awake()
    {
        UnitsConverter.Instance.OnUnitsChanged += OnUnitsChanged;
        OnUnitsChanged();
    }

    void OnDestroy()
    {
        UnitsConverter.Instance.OnUnitsChanged -= OnUnitsChanged;
    }

    void OnUnitsChanged()
    {
        // In metric mode the markup is scaled by 1.09361 and placed at z = 200 × 1.09361 ≈ 218.7;
        // otherwise it uses scale 1 at z = 200.
        var scale = UnitsConverter.Instance.IsMetricsEnabled ? 1.09361f : 1.0f;
        transform.localScale = new Vector3(scale, scale, scale);
        transform.position = new Vector3(transform.position.x, transform.position.y, _originZOffset * scale); 
    }

    public void SetMarkup(LongDriveGameType.LONGDRIVE_DIFFICULTY difficulty)
    {
        // Only the marking for the chosen difficulty stays active; HARD, for example, shows the
        // 50-yard marking.
        _50yardsMarkup.SetActive(difficulty ==  LongDriveGameType.LONGDRIVE_DIFFICULTY.HARD);
        _75yardsMarkup.SetActive(difficulty == LongDriveGameType.LONGDRIVE_DIFFICULTY.MEDIUM);
        _100yardsMarkup.SetActive(difficulty == LongDriveGameType.LONGDRIVE_DIFFICULTY.EASY);
    }

    public void DestroyView()
    {
        Destroy(gameObject);
    }
}
