/*
 * Static icon properties read by the ribbon, each holding its own image object. Every property is
 * initialized once, when the class is first used, by calling Blank. Each getter then returns that
 * same instance on every read. Nothing here disposes them, so disposing one from outside breaks it
 * for every later reader.
 */
using System.Drawing;

namespace AIProofread.Properties
{
    /// <summary>
    /// Ribbon icons; missing art is a blank 32x32 placeholder, one cached image per icon.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// new Bitmap(32, 32) uses a 32-bit ARGB format with all pixels zero, so the image is fully
        /// transparent.
        /// </summary>
        private static Image Blank()
        {
            return new Bitmap(32, 32);
        }

        /// <summary>
        /// Each initializer calls Blank separately, so no two icons share a Bitmap.
        /// </summary>
        internal static Image icon_book { get; } = Blank();
        internal static Image icon_book_wps { get; } = Blank();
        internal static Image icon_clear { get; } = Blank();
        internal static Image icon_clear_wps { get; } = Blank();
        internal static Image icon_export { get; } = Blank();
        internal static Image icon_export_wps { get; } = Blank();
        internal static Image icon_history { get; } = Blank();
        internal static Image icon_logout { get; } = Blank();
        internal static Image icon_logout_wps { get; } = Blank();
        internal static Image icon_panel { get; } = Blank();
        internal static Image icon_panel_wps { get; } = Blank();
        internal static Image icon_phone { get; } = Blank();
        internal static Image icon_phone_wps { get; } = Blank();
        internal static Image icon_proofread { get; } = Blank();
        internal static Image icon_proofread_wps { get; } = Blank();
        internal static Image icon_refresh_wps { get; } = Blank();
        internal static Image icon_save { get; } = Blank();
        internal static Image icon_save_wps { get; } = Blank();
        internal static Image icon_setting { get; } = Blank();
        internal static Image icon_setting_wps { get; } = Blank();
        internal static Image icon_update { get; } = Blank();
        internal static Image icon_update_wps { get; } = Blank();
        internal static Image icon_user { get; } = Blank();
        internal static Image icon_user_wps { get; } = Blank();
    }
}
