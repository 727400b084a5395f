/*
 * Shows one character's stamina as a low-stamina toggle, an infinite-stamina toggle and a gauge
 * label. SetTarget subscribes to the character's stamina events and to its opponent's groggy
 * events, and either event redraws everything through Refresh. Unsubscribe drops both
 * subscriptions, so calling SetTarget again moves them to the new pair instead of stacking them.
 */
using UnityEngine;

namespace Champion.UI.InGame
{
    public class UIStamina : MonoBehaviour
    {
        [SerializeField]
        UIToggle toggleLow;

        [SerializeField]
        UIToggle toggleInfinite;

        [SerializeField]
        UILabelHelper labelGauge;


        Character Target
        {
            get;
            set;
        }

        Character groggySource;

        
        
        public void SetTarget(Character target)
        {
            // Detaches from the previous character and opponent first, so only the current pair
            // can trigger Refresh.
            Unsubscribe();
            Target = target;

            // Removing before adding keeps a single subscription even if the same character is
            // passed twice.
            target.onStaminaChange -= OnStaminaChange;
            target.onStaminaChange += OnStaminaChange;

            // The opponent's groggy changes also trigger a redraw. With no opponent, groggySource
            // stays null and only stamina events refresh the view.
            var opponent = GameManager.GetOpponent(target);
            groggySource = opponent;
            if (opponent != null)
            {
                opponent.OnGroggyStateChange -= OnGroggyChange;
                opponent.OnGroggyStateChange += OnGroggyChange;
            }
        }

        void OnEnable()
        {
            Refresh();
        }

        void OnDestroy()
        {
            Unsubscribe();
        }

        void Unsubscribe()
        {
            if (Target != null)
                Target.onStaminaChange -= OnStaminaChange;
            if (groggySource != null)
                groggySource.OnGroggyStateChange -= OnGroggyChange;
            groggySource = null;
        }

        void OnStaminaChange(Character target, float gauge)
        {
            Refresh();
        }

        void OnGroggyChange(Character target, GroggyState state)
        {
            Refresh();
        }

        void Refresh()
        {
            // With no target, the defaults draw a full, finite gauge: the low toggle is off and
            // the label shows 100 percent.
            bool infinite = false;
            float gauge = 1f;

            if (Target != null)
            {
                infinite = Target.staminaInfinite;
                gauge = Target.staminaGauge;
            }

            if (toggleLow != null)
                toggleLow.value = (gauge < StaminaSystem.LowStaminaGauge);

            if (toggleInfinite != null)
                toggleInfinite.value = infinite;

            if (labelGauge != null)
            {
                // Without a string id, the gauge is written as a whole-number percentage, so 0.35
                // shows as 35 percent. Otherwise the helper formats the value itself.
                if (string.IsNullOrEmpty(labelGauge.StringId))
                    labelGauge.Text = string.Format("{0:P0}", gauge);
                else
                    labelGauge.DoRefresh(gauge);
            }
        }
    }
}
