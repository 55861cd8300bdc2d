using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace FenraNix.WinSchedulers.Drawing
{
    /// <summary>
    /// Brushes, pens and formatted texts of one font, kept between frames so a redraw allocates
    /// only what is new. Begin and End bracket a frame; End drops the texts the frame did not use.
    /// </summary>
    public class DrawingCache
    {
        #region Fields

        private const double FontSize = 12;

        private readonly Typeface m_typeface;
        private readonly Dictionary<Color, SolidColorBrush> m_brushes = new Dictionary<Color, SolidColorBrush>();
        private readonly Dictionary<Color, Pen> m_pens = new Dictionary<Color, Pen>();
        private Dictionary<(string, Color, int, int), FormattedText> m_texts = new Dictionary<(string, Color, int, int), FormattedText>();
        private Dictionary<(string, Color, int, int), FormattedText> m_frameTexts = new Dictionary<(string, Color, int, int), FormattedText>();

        #endregion

        #region Constructor

        public DrawingCache(string fontName)
        {
            m_typeface = new Typeface(fontName);
        }

        #endregion

        #region Frame

        public void Begin()
        {
            m_frameTexts.Clear();
        }

        /// <summary>
        /// The texts of this frame become the whole text cache.
        /// </summary>
        public void End()
        {
            (m_texts, m_frameTexts) = (m_frameTexts, m_texts);
            m_frameTexts.Clear();
        }

        #endregion

        #region Brushes and pens

        /// <summary>
        /// Frozen, so WPF can share it without change tracking.
        /// </summary>
        public SolidColorBrush GetSolidBrush(Color color)
        {
            if (!m_brushes.TryGetValue(color, out var brush))
            {
                brush = new SolidColorBrush(color);
                brush.Freeze();
                m_brushes.Add(color, brush);
            }
            return brush;
        }

        /// <summary>
        /// A frozen 1 pixel pen.
        /// </summary>
        public Pen GetSimplePen(Color color)
        {
            if (!m_pens.TryGetValue(color, out var pen))
            {
                pen = new Pen(GetSolidBrush(color), 1);
                pen.Freeze();
                m_pens.Add(color, pen);
            }
            return pen;
        }

        #endregion

        #region Texts

        public FormattedText GetFormattedText(string text, Color color)
            => GetFormattedText(text, color, 0, 0);

        /// <summary>
        /// Text limited to the box, cut with an ellipsis where it does not fit; a zero size means
        /// no limit.
        /// </summary>
        public FormattedText GetFormattedText(string text, Color color, int maxTextWidth, int maxTextHeight)
        {
            var key = (text, color, maxTextWidth, maxTextHeight);
            if (m_frameTexts.TryGetValue(key, out var formattedText))
                return formattedText;

            if (!m_texts.TryGetValue(key, out formattedText))
            {
                formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, m_typeface, FontSize, GetSolidBrush(color), 1.0);
                if (maxTextWidth > 0)
                    formattedText.MaxTextWidth = maxTextWidth;
                // FormattedText lays out no line at all when its first line is taller than the
                // limit, so the limit is at least one line; what runs past the box is clipped.
                if (maxTextHeight > 0)
                    formattedText.MaxTextHeight = Math.Max(maxTextHeight, Math.Ceiling(m_typeface.FontFamily.LineSpacing * FontSize));
                formattedText.Trimming = TextTrimming.CharacterEllipsis;
            }

            m_frameTexts.Add(key, formattedText);
            return formattedText;
        }

        #endregion
    }
}
