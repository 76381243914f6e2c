/*
 * Toolbar renderer that keeps the professional look but draws square edges.
 */
using System.Windows.Forms;

namespace EventsManagerStatus.MonitorPanels
{
    public class SysRenderer : ToolStripProfessionalRenderer
    {
        public SysRenderer()
            : base()
        {
            RoundedEdges = false;   
        }
    }
}
