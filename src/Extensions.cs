using UnityEngine;

namespace Extenstions
{
    /// <summary>
    /// RectTransform helpers that GamePanel uses to lay out the answer buttons.
    /// </summary>
    static public class RectTransformExtensions
    {
        static public void SetPivotAndAnchors(this RectTransform trans, Vector2 pivot, Vector2 anchorMin, Vector2 anchorMax)
        {
            trans.pivot = pivot;
            trans.anchorMin = anchorMin;
            trans.anchorMax = anchorMax;
        }

        static public float GetWidth(this RectTransform trans)
        {
            return trans.rect.width;
        }

        static public float GetHeight(this RectTransform trans)
        {
            return trans.rect.height;
        }

        /// <summary>
        /// The position is the pivot point, so resizing keeps the pivot where it is.
        /// </summary>
        static public void SetSize(this RectTransform trans, Vector2 newSize)
        {
            trans.sizeDelta = newSize;
        }

        /// <summary>
        /// Moves the rectangle so that its right-top corner stands at point.
        /// </summary>
        static public void SetRightTopPosition(this RectTransform trans, Vector2 point)
        {
            trans.localPosition = new Vector3(point.x - (1f - trans.pivot.x) * trans.rect.width, point.y - (1f - trans.pivot.y) * trans.rect.height, trans.localPosition.z);
        }
    }
}
