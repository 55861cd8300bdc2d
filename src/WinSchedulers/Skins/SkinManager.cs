using System;

namespace FenraNix.WinSchedulers.Skins
{
    /// <summary>
    /// The skin every grid takes its colours from.
    /// </summary>
    public static class SkinManager
    {
        private static GridViewStyle s_currentSkin;

        /// <summary>
        /// Raised after CurrentSkin changes; loaded grids copy its colours.
        /// </summary>
        public static event EventHandler SkinChanged;

        /// <summary>
        /// The current skin's colours; null means the built-in colours.
        /// </summary>
        public static GridViewStyle CurrentSkin
        {
            get { return s_currentSkin; }
            set
            {
                if (s_currentSkin == value)
                    return;

                s_currentSkin = value;
                SkinChanged?.Invoke(null, EventArgs.Empty);
            }
        }
    }
}
