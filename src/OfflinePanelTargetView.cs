/*
 * Marks a practice target on a panel whose height spans 0 to 350 distance units, showing one
 * target sprite at a time.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class OfflinePanelTargetView : MonoBehaviour
{
    [SerializeField] private RectTransform _panelArea;
    [SerializeField] private RectTransform[] _targetSprites;

    const float MaxDistance = 350;

    public void CreateSATarget(int circleDiameter, float yardsDistance)
    {
        HideAll();
        // Circle targets always use the Easy1 sprite, with the diameter padded by 1.275.
        var realSize = new Vector3(circleDiameter, circleDiameter) * 1.275f;
        CreateTargetSprite(PracticeAreaFieldType.Easy1, yardsDistance, realSize);
    }

    public void CreateTarget(PracticeAreaFieldType greenField, float yardsDistance)
    {
        HideAll();
        var realSize = PracticeGreensController.GetFieldSize(greenField) * 1.1f;
        CreateTargetSprite(greenField, yardsDistance, realSize);
    }

    public void RemoveTarget()
    {
        HideAll();
    }

    private void CreateTargetSprite(PracticeAreaFieldType greenField, float yardsDistance, Vector3 size)
    {
        var panelH = _panelArea.rect.height;
        // A panel 700 high gives 2 per unit, so a converted, rounded distance of 100 places the
        // sprite at y 200, and a size of 20 becomes 40.
        var deltaUnits = panelH / MaxDistance;
        var targetSprite = _targetSprites[greenField.ToIndex()];
        targetSprite.anchoredPosition = new Vector2(0, Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(yardsDistance)) * deltaUnits);
        targetSprite.sizeDelta = new Vector2(size.x * deltaUnits, size.y * deltaUnits);
        targetSprite.gameObject.SetActive(true);
    }

    private void HideAll()
    {
        foreach (var sprite in _targetSprites)
        {
            sprite.gameObject.SetActive(false);
        }
    }
}
