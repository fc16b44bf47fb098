/*
 * Renders the sprite that symbolMap gives for the current digit; setting Digit refreshes it at
 * once.
 */
using UnityEngine;

namespace ZenteNix.Sudoku
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SymbolSprite : MonoBehaviour
    {
        [SerializeField]
        private SymbolMap symbolMap;

        private SpriteRenderer spriteRenderer;

        private int digit;

        public int Digit
        {
            get
            {
                return digit;
            }
            set
            {
                digit = value;

                Refresh();
            }
        }

        public void Refresh()
        {
            // Fetched on first use, so Digit works however early it is set.
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }

            // The default digit 0 gets a null sprite from the map, so nothing is drawn.
            spriteRenderer.sprite = symbolMap.GetSprite(digit);
        }
    }
}
