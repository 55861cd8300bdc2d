using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using FenraNix.WinSchedulers.Skins;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// Font and colours a grid draws with. A new style takes the colours of the current skin;
    /// colours nobody set keep their built-in value.
    /// </summary>
    public class GridViewStyle
    {
        #region Fields

        /// <summary>
        /// Only colours that were set are stored, keyed by property name, so a skin copies as one
        /// dictionary and an unset colour falls back to its getter's default.
        /// </summary>
        private Dictionary<string, Color> m_colors;

        #endregion

        #region Events

        /// <summary>
        /// Raised after any colour changes, including a skin change.
        /// </summary>
        public event EventHandler Changed;

        #endregion

        #region Constructor

        public GridViewStyle()
        {
            CopyColors(SkinManager.CurrentSkin);
        }

        #endregion

        #region Properties

        public string FontName => "Segoe UI";

        public Color GridBorderColor { get => GetColor(Colors.Silver); set => SetColor(value); }
        public Color GridBackgroundColor { get => GetColor(Colors.White); set => SetColor(value); }
        public Color ScrollBackgroundColor { get => GetColor(Color.FromRgb(240, 240, 240)); set => SetColor(value); }
        public Color ScrollBarColor { get => GetColor(Color.FromRgb(192, 192, 192)); set => SetColor(value); }
        public Color CellFocusedBackgroundColor { get => GetColor(Color.FromRgb(204, 228, 247)); set => SetColor(value); }
        public Color FontColor { get => GetColor(Colors.Black); set => SetColor(value); }
        public Color HeaderBackgroundColor { get => GetColor(Color.FromRgb(245, 245, 245)); set => SetColor(value); }
        public Color HeaderBorderColor { get => GetColor(Colors.Gray); set => SetColor(value); }
        public Color TaskBackgroundColor { get => GetColor(Color.FromRgb(144, 202, 249)); set => SetColor(value); }
        public Color WorkTimeBackgroundColor { get => GetColor(Color.FromRgb(236, 246, 236)); set => SetColor(value); }
        public Color MarkerColor { get => GetColor(Color.FromRgb(0, 120, 215)); set => SetColor(value); }
        public Color NowLineColor { get => GetColor(Colors.Red); set => SetColor(value); }

        #endregion

        #region Methods

        internal void OnCurrentSkinChanged()
        {
            CopyColors(SkinManager.CurrentSkin);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private void CopyColors(GridViewStyle skin)
        {
            m_colors = skin == null ? new Dictionary<string, Color>() : new Dictionary<string, Color>(skin.m_colors);
        }
        private Color GetColor(Color defaultColor, [CallerMemberName] string name = null)
            => m_colors.TryGetValue(name, out var color) ? color : defaultColor;
        private void SetColor(Color color, [CallerMemberName] string name = null)
        {
            m_colors[name] = color;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
