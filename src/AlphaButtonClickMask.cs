/*
 * Limits UI clicks on an Image to the sprite pixels whose alpha exceeds 0.1, by mapping the cursor
 * into the sprite's texture and sampling it. Start only logs an error when the texture is missing
 * or unreadable.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaButtonClickMask : MonoBehaviour, ICanvasRaycastFilter {

    protected Image _image;

    public void Start()
    {
        _image = GetComponent<Image>();

        Texture2D texture = _image.sprite.texture;

        bool throwErrorCond = false;

        if (texture != null)
        {
            // GetPixels32 throws when the texture is not readable, so the call serves as a
            // readability test.
            try { texture.GetPixels32(); }
            catch (UnityEngine.UnityException e)
            {
                Debug.LogError(e.Message);
                throwErrorCond = true;
            }
        }
        else { throwErrorCond = true; }

        if (throwErrorCond)
        {
            Debug.LogError("This script need an Image with a readbale Texture2D to work.");
        }
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {

        Vector2 localPositionCursor; //pos curseur en locale
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_image.rectTransform, sp, eventCamera, out localPositionCursor); // on calcul
        Vector2 pivotPoint = _image.rectTransform.pivot; // on prend le pivot
        // Local coordinates are measured from the pivot, so adding the pivot gives 0 to 1 across
        // the rect: with pivot 0.5, width 200 and cursor x 50, the result is 0.75.
        Vector2 convertedProportionalCoords = new Vector2(pivotPoint.x + localPositionCursor.x / _image.rectTransform.rect.width, pivotPoint.y + localPositionCursor.y / _image.rectTransform.rect.height); // on calcule les coords proportionelles

        Vector2 textureCoord = new Vector2(_image.sprite.rect.x + convertedProportionalCoords.x * _image.sprite.rect.width, _image.sprite.rect.y + convertedProportionalCoords.y * _image.sprite.rect.height); // on prend les coords de notre texture
        // The coordinates are offset into the sprite's rect before being normalised to UV, so
        // atlas-packed sprites sample the right region.
        textureCoord.x /= _image.sprite.texture.width;
        textureCoord.y /= _image.sprite.texture.height;

        return _image.sprite.texture.GetPixelBilinear(textureCoord.x, textureCoord.y).a > 0.1f; // si dans la section alpha > 0.1f 
    }
}
