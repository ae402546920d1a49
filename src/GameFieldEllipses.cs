/*
 * Owns the on-field dispersion ellipse views, one per data set added. Each view's position in the
 * list is also the colour index it was created with. A new view starts shown or hidden according
 * to the settings toggle. Reset destroys each view's game object and empties the list.
 */
using System.Collections.Generic;

public class GameFieldEllipses : UnityEngine.MonoBehaviour
{
    private readonly List<GameFieldEllipseView> _dispersionEllipses = new List<GameFieldEllipseView>();
    
    private GameSettings _settings => CGameManager.instance.UiHolder.GameSettings;
    
    public void Show(bool show)
    {
        foreach (var ellipse in _dispersionEllipses)
        {
            ellipse.gameObject.SetActive(show);
        }
    }

    public void AddNewEllipse(ShotsDispersionData data)
    {
        _dispersionEllipses.Add(GameFieldEllipseView.Create(_dispersionEllipses.Count, data));
        _dispersionEllipses[_dispersionEllipses.Count - 1].gameObject.SetActive(_settings.DispersionCirclesEnabled);
    }

    public void DrawDispersionEllipse(int index)
    {
        // An index with no view yet is ignored.
        if (index + 1 > _dispersionEllipses.Count) return;

        _dispersionEllipses[index].DrawEllipse(_settings.IsDispersionDistanceTotal);
    }

    public void Reset()
    {
        foreach (var ellipse in _dispersionEllipses)
        {
            Destroy(ellipse.gameObject);
        }

        _dispersionEllipses.Clear();
    }
}
