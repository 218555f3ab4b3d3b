/*
 * Finds which control in a given set currently has keyboard focus.
 */
using System.Windows.Forms;

namespace HistoryEditor {
    public class RKHelper {
        /// <summary>
        /// コントロール配列から、フォーカスを持っているコントロールを返す
        /// </summary>
        /// <param name="controlArray">探すコントロールのリスト</param>
        /// <returns>フォーカスをもっているコントロール</returns>
        public static Control FindFocused(Control[] controlArray)
        {
            foreach (Control control in controlArray)
            {
                if (control.Focused)
                {
                    return control;
                }
            }
            // The scan runs in array order and stops at the first focused control. Null means no
            // control in the array has focus, or the array is empty.
            return null;
        }
    }
}
