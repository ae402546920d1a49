/*
 * Builds a transparent texture of antialiased concentric arcs, one for each axis distance, and
 * shows it on the attached RawImage. The arcs are centred on or beyond one edge of the image.
 * DrawTexture stores the parameters and fills the pixel buffer on a worker through
 * ThreadingUtilities.Run. The completion callback only sets a volatile flag, and Update then
 * builds and assigns the Texture2D on the main thread. While a generation is running, further
 * DrawTexture calls are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using AppLogClient;

[RequireComponent(typeof(RawImage))]
public class CoordinateAxisTextureUGUI : MonoBehaviour
{
    public enum AxisDirection
    {
        Horizontal = 0,
        Vertical = 1,
    }

    private int _sizeX;
    private int _sizeY;

    private int _minDistance;
    private int _maxDistance;
    private int[] _axisDistances;
    private AxisDirection _direction;
    private Color _axisColor;

    private RawImage _rawImage;
    private Texture2D _texture;
    private Color[] _generatedColors;
    /// <summary>
    /// Set from the worker's completion callback and read in Update, which is why it is volatile.
    /// </summary>
    private volatile bool _isTextureGenerated = false;
    private bool _generatingStarted;

    // currently works only with square texture
    private float _distanceToPixelsKoef;
    /// <summary>
    /// Arc centre in pixel coordinates, set by CalculateCenter. It is negative when the centre lies
    /// outside the texture.
    /// </summary>
    private int _circleCenterX;
    private int _circleCenterY;
    private int _thickness;

    void Awake()
    {
        _rawImage = GetComponent<RawImage>();
    }

    void Update()
    {
        if (_isTextureGenerated)
        {
            CleanUp();
            // A fresh texture is built each time. CleanUp first detaches the old one from the
            // RawImage and unloads unused assets.
            _texture = new Texture2D(_sizeX, _sizeY, TextureFormat.ARGB32, true);
            _texture.SetPixels(_generatedColors);
            _texture.Apply();
            _rawImage.texture = _texture;

            // Clearing both flags lets the next DrawTexture call start a new generation.
            _generatingStarted = false;
            _isTextureGenerated = false;
        }
    }

    public void CleanUp()
    {
        if (_rawImage != null)
        {
            _rawImage.texture = null;
        }
        _texture = null;
        Resources.UnloadUnusedAssets();
    }

    public void DrawTexture(int texSizeX, int texSizeY, int minDistance, int maxDistance, int[] axisDistances, AxisDirection direction, Color axisColor, int thickness = 1)
    {
        if (_generatingStarted)
        {
            return;
        }

        _generatingStarted = true;

        _sizeX = texSizeX;
        _sizeY = texSizeY;
        _minDistance = minDistance;
        _maxDistance = maxDistance;
        _axisDistances = axisDistances;
        _direction = direction;
        _axisColor = axisColor;
        _thickness = thickness;

        // Pixels per distance unit along the chosen axis. For example, a 200-pixel-wide Horizontal
        // texture covering 0..100 gives 2 pixels per unit.
        _distanceToPixelsKoef = direction != AxisDirection.Horizontal ? (float)_sizeY / (_maxDistance - _minDistance) : (float)_sizeX / (_maxDistance - _minDistance);

        // When the last axis distance equals the maximum, the texture grows by one unit's worth of
        // pixels along the axis so the outermost arc fits. In the example above, width 200 becomes
        // 202, and the ratio stays 2.
        if (_maxDistance == _axisDistances[_axisDistances.Length - 1])
        {
            if (direction == AxisDirection.Horizontal)
            {
                _sizeX += Mathf.RoundToInt(_distanceToPixelsKoef);
            }
            else
            {
                _sizeY += Mathf.RoundToInt(_distanceToPixelsKoef);
            }
        }

        // The buffer starts as transparent white. SetPixel only replaces a pixel with a more
        // opaque colour.
        _generatedColors = new Color[_sizeX * _sizeY];

        for (int i = 0; i < _generatedColors.Length; ++i)
        {
            _generatedColors[i] = new Color(1, 1, 1, 0);
        }

        // Success only raises the flag for Update. Exceptions are logged through AppLog.
        ThreadingUtilities.Run(GenerateAxisColors,
            () =>
            {
                _isTextureGenerated = true;
            },
            ex =>
            {
                AppLog.LogException(ex, true);
            });
    }

    private void GenerateAxisColors()
    {
        CalculateCenter();

        for (int distanceIndex = 0; distanceIndex < _axisDistances.Length; ++distanceIndex)
        {
            // radiusStep goes 0..1 across the arcs; a single distance takes 0.
            DrawCircle(_axisDistances[distanceIndex], _axisDistances.Length > 1 ? (float)distanceIndex / (_axisDistances.Length - 1) : 0f);
        }
    }

    private void CalculateCenter()
    {
        switch (_direction)
        {
            case AxisDirection.Horizontal:
                _circleCenterX = -Mathf.FloorToInt(_minDistance * _distanceToPixelsKoef);
                _circleCenterY = _sizeY / 2;
                break;
            case AxisDirection.Vertical:
                _circleCenterX = _sizeX / 2;
                _circleCenterY = -Mathf.FloorToInt(_minDistance * _distanceToPixelsKoef);
                break;
        }
    }

    private void DrawCircle(int radius, float radiusStep)
    {
        // Converts the radius from distance units to pixels.
        radius = Mathf.RoundToInt(radius * _distanceToPixelsKoef);

        for (int thickness = 0; thickness < _thickness; ++thickness)
        {
            // Adding 1 because we want gap steps in circles
            var iterationsByTwo = thickness % 2;
            // Successive passes alternate outside and inside the base radius. Passes 0, 1, 2 and 3
            // give offsets 0, 1, 1 and 2, so the radii are r, r-1, r+1 and r-2.
            var thicknessOffset = Mathf.FloorToInt((float)thickness / 2) + iterationsByTwo;

            var currRadius = iterationsByTwo == 0 ? radius + thicknessOffset: radius - thicknessOffset;

            float squareRadius = currRadius * currRadius;
            // r²/sqrt(2r²) equals r/√2, the 45-degree point. For r = 100 this gives 71 steps, one
            // eighth of the circle.
            int lastXSteps = Mathf.RoundToInt((squareRadius) / Mathf.Sqrt(squareRadius + squareRadius));

            float ratio = _direction == AxisDirection.Vertical ? (float)_sizeY / _sizeX : (float)_sizeX / _sizeY;
            // The span is then narrowed by arc position. With a square texture (ratio 1), the
            // innermost arc divides by 0.8 (71 becomes 88) and the outermost by 1.8 (71 becomes
            // 39).
            lastXSteps = (int)(lastXSteps / (0.8f + ratio * radiusStep));

            if (_direction == AxisDirection.Vertical)
            {
                for (int x = 0; x <= lastXSteps; ++x)
                {
                    // Gives the circle's height at column x as r·sqrt(1 - x²/r²). Its fractional
                    // part splits the alpha between the floor pixel and the one above. A height of
                    // 5.3 gives pixel 5 alpha 0.7a and pixel 6 alpha 0.3a.
                    float exactHeightOnLocalCoordinates = currRadius * Mathf.Sqrt(1f - (x * x / squareRadius));

                    int height = Mathf.FloorToInt(exactHeightOnLocalCoordinates);
                    float exactPart = exactHeightOnLocalCoordinates - Mathf.Floor(exactHeightOnLocalCoordinates);

                    float commonPartColorAlpha = exactPart * _axisColor.a;
                    Color commonPartColor = new Color(_axisColor.r, _axisColor.g, _axisColor.b, commonPartColorAlpha);
                    Color backgroundColor = new Color(_axisColor.r, _axisColor.g, _axisColor.b, _axisColor.a - commonPartColorAlpha);

                    SetPixel4(x, height, backgroundColor);
                    SetPixel4(x, height + 1, commonPartColor);
                }
            }
            if (_direction == AxisDirection.Horizontal)
            {
                // Same as the vertical case with the axes swapped: it steps along y and places the
                // two pixels at the computed x.
                for (int y = 0; y <= lastXSteps; ++y)
                {
                    float exactWidthOnLocalCoordinates = currRadius * Mathf.Sqrt(1f - (y * y / squareRadius));

                    int width = Mathf.FloorToInt(exactWidthOnLocalCoordinates);
                    float exactPart = exactWidthOnLocalCoordinates - Mathf.Floor(exactWidthOnLocalCoordinates);

                    float commonPartColorAlpha = exactPart * _axisColor.a;
                    Color commonPartColor = new Color(_axisColor.r, _axisColor.g, _axisColor.b, commonPartColorAlpha);
                    Color backgroundColor = new Color(_axisColor.r, _axisColor.g, _axisColor.b, _axisColor.a - commonPartColorAlpha);

                    SetPixel4(width, y, backgroundColor);
                    SetPixel4(width + 1, y, commonPartColor);
                }
            }
        }
    }

    private void SetPixel(int x, int y, Color color)
    {
        // Drops pixels outside the texture, which clips arcs whose centre lies off the image.
        if (x < 0 || y < 0 || x >= _sizeX || y >= _sizeY)
        {
            return;
        }

        int index = x + (y * _sizeX);
        if (index >= 0 && index < _generatedColors.Length)
        {
            var oldColor = _generatedColors[index];
            // Keeping the more opaque value means overlapping arcs and thickness passes never fade
            // a pixel that is already drawn.
            if (color.a > oldColor.a)
            {
                _generatedColors[index] = color;
            }
        }
    }

    private void SetPixel4(int deltaX, int deltaY, Color color)
    {
        // Mirrors the offset about the centre to plot two symmetric points. Vertical reflects
        // across the vertical line through the centre, and Horizontal across the horizontal line.
        if (_direction == AxisDirection.Vertical)
        {
            int x = _circleCenterX + deltaX;
            int y = _circleCenterY + deltaY;
            SetPixel(x, y, color);

            x = _circleCenterX - deltaX;
            y = _circleCenterY + deltaY;
            SetPixel(x, y, color);
        }
        if (_direction == AxisDirection.Horizontal)
        {
            int x = _circleCenterX + deltaX;
            int y = _circleCenterY + deltaY;
            SetPixel(x, y, color);

            x = _circleCenterX + deltaX;
            y = _circleCenterY - deltaY;
            SetPixel(x, y, color);
        }
    }
}
