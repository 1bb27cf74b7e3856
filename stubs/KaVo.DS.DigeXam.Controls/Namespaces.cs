// Stand-in for the log book's control library (not to be had): namespaces MainForm imports
// but takes no type from.
namespace KaVo.DS.DigeXam.Controls.ActionBand
{
    internal static class ActionBandNamespace { }
}

namespace KaVo.DS.DigeXam.Controls.ContentPanel
{
    internal static class ContentPanelNamespace { }
}

namespace KaVo.DS.DigeXam.Controls.CornerPanel
{
    internal static class CornerPanelNamespace { }
}
