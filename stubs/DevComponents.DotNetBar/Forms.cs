// Stand-in for the DevComponents DotNetBar forms, style components, enums and style data types.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class Office2007Form : Form
    {
        /// <summary>Glass frame on/off; a standard form frame is drawn either way.</summary>
        public bool EnableGlass { get; set; } = true;
    }

    public class StyleManager : Component
    {
        public StyleManager() { }
        public StyleManager(IContainer container) { container.Add(this); }
        /// <summary>
        /// In this stub the parameters are only stored and nothing reads them, unlike DotNetBar's
        /// StyleManager, which recolors the controls from them.
        /// </summary>
        public Metro.ColorTables.MetroColorGeneratorParameters MetroColorParameters { get; set; }
    }

    public class Highlighter : Component
    {
        public Highlighter() { }
        /// <summary>
        /// This stub has no members and highlights nothing, unlike DotNetBar's Highlighter.
        /// </summary>
        public Highlighter(IContainer container) { container.Add(this); }
    }

    public enum eToastPosition { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }
    public enum eToastGlowColor { Blue }
    public enum eButtonColor { Blue, BlueOrb }
    public enum eDotNetBarStyle { StyleManagerControlled }
    public enum eCornerType { Square }

    public class RoundRectangleShapeDescriptor
    {
    }

    public class ElementStyle
    {
        public string Class { get; set; } = "";
        public eCornerType CornerType { get; set; }
    }
}

namespace DevComponents.DotNetBar.Metro
{
    public class MetroForm : Form
    {
    }
}

namespace DevComponents.DotNetBar.Metro.ColorTables
{
    public class MetroColorGeneratorParameters
    {
        public MetroColorGeneratorParameters(Color canvasColor, Color baseColor)
        {
            CanvasColor = canvasColor;
            BaseColor = baseColor;
        }

        public Color CanvasColor { get; }
        public Color BaseColor { get; }
    }
}
