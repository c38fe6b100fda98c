/*
 * Drives an aiming arrow from a power value and angle, together with an optional circle sprite
 * attached through SetCircleSprite. SetPower rotates the arrow and enlarges the circle in four
 * power steps. At zero power it hides the arrow but keeps the circle visible. Otherwise it shows
 * the arrow scaled by power. Show and Hide pass through to the circle so both toggle together.
 */
#region Using

using UnityEngine;

#endregion Using

namespace Evlelia
{
    public class ArrowSprite : MenuSprite
    {
        private AnimationSprite f_circleSprite = null;

        public ArrowSprite()
        {
        }

        private static readonly float CIRCLE_SCALE_STEP = 0.5f;
        private static readonly float LAYER_CIRCLE_EFFECT = 7.5f;

        public void SetPower(float power, float angle)
        {
            SetRotation(0f, 0f, angle);

            int d = 0;
            // Buckets power into steps 0 to 3; for example 350 gives d = 2, so the circle scale is
            // 1 + 0.5 × 2 = 2.
            if (power < 150)
            {
                d = 0;
            }
            else if (power < 300)
            {
                d = 1;
            }
            else if (power < 400)
            {
                d = 2;
            }
            else
            {
                d = 3;
            }

            if (f_circleSprite != null)
            {
                f_circleSprite.SetScale(1 + (CIRCLE_SCALE_STEP * d), 1 + (CIRCLE_SCALE_STEP * d), 1f, f_circleSprite.GetGameObject().name);
            }

            if (power == 0)
            {
                if (IsShown())
                {
                    Hide();
                }

                // The Hide override above also hides the circle, so it must be re-shown
                // afterwards.
                if (f_circleSprite != null && !f_circleSprite.IsShown())
                {
                    f_circleSprite.Show();
                }
            }
            else
            {
                if (!IsShown())
                {
                    Show();
                }
                // Power 200 gives unit scale; 100 gives 0.5.
                float s = power / 200;
                // Only x is checked because the scale is always set uniformly.
                if (mScale.x != s)
                {
                    SetScale(s, s, 1);
                }
            }
        }

        public void SetCircleSprite(AnimationSprite circleSprite)
        {
            f_circleSprite = circleSprite;
        }

        public void SetCirclePosition(Vector2 position)
        {
            SetCirclePosition(position.x, position.y);
        }

        public void SetCirclePosition(float x, float y)
        {
            if (f_circleSprite != null)
            {
                // Places the circle at depth -10 + 7.5 = -2.5.
                f_circleSprite.SetPosition(x, y, -10f + LAYER_CIRCLE_EFFECT);
            }
        }

        public override void Show()
        {
            base.Show();
            if (f_circleSprite != null)
            {
                f_circleSprite.Show();
            }
        }

        public override void Hide()
        {
            base.Hide();
            if (f_circleSprite != null)
            {
                f_circleSprite.Hide();
            }
        }
    }
}
