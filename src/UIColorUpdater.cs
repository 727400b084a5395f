/*
 * Pushes one serialized color onto the listed sprites, textures and labels, in edit mode as well,
 * and skips null entries.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIColorUpdater : MonoBehaviour
{
    [SerializeField]
    private Color _color;

    [SerializeField]
    private UISprite[] _sprites;

    [SerializeField]
    private UITexture[] _textures;

    [SerializeField]
    private UILabel[] _labels;

    private Color current = Color.white;

    private bool applied;

    void Update()
    {
        // current starts white and applied starts false, so the first Update always paints. After
        // that it repaints only when _color changes, e.g. in the inspector, so colors set on the
        // widgets by other code stay until then.
        if (applied && current == _color)
        {
            return;
        }

        if (_textures != null && _textures.Length > 0)
        {
            for (int i = 0; i < _textures.Length; i++)
            {
                if (_textures[i] == null)
                {
                    continue;
                }

                _textures[i].color = _color;
            }
        }

        if (_sprites != null && _sprites.Length > 0)
        {
            for (int i = 0; i < _sprites.Length; i++)
            {
                if (_sprites[i] == null)
                {
                    continue;
                }

                _sprites[i].color = _color;
            }
        }

        if (_labels != null && _labels.Length > 0)
        {
            for (int i = 0; i < _labels.Length; i++)
            {
                if (_labels[i] == null)
                {
                    continue;
                }

                _labels[i].color = _color;
            }
        }

        current = _color;
        applied = true;
    }
}
