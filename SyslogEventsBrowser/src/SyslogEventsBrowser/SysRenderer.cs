/*
 * Provides a ToolStrip renderer drawing the professional style with square, unrounded corners.
 */
using System.Windows.Forms;

namespace SyslogEventsBrowser
{
    public class SysRenderer : ToolStripProfessionalRenderer
    {
        public SysRenderer()
        {
            this.RoundedEdges = false;

        }
    }
}
