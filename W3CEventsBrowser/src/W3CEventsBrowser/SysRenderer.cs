/*
 * Professional tool strip renderer that draws square rather than rounded edges.
 */
using System.Windows.Forms;

namespace W3CEventsBrowser
{
    public class SysRenderer : ToolStripProfessionalRenderer
    {
        public SysRenderer()
        {
            RoundedEdges = false;
        }
    }
}
