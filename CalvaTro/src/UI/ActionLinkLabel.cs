using System.Windows.Forms;
using System.ComponentModel;

namespace CalvaTro.UI
{
    /// <summary>
    /// Class to handle the Link labels
    /// </summary>
    [ToolboxItem(false)]
    public class ActionLinkLabel : LinkLabel
    {
        /// <summary>
        /// Plain flag with no behaviour in this class; callers decide how to render a group start.
        /// </summary>
        private bool startsGroup;

        /// <summary>
        /// Starts group flag
        /// </summary>
        public bool StartsGroup
        {
            get { return startsGroup; }
            set { startsGroup = value; }
        }
    }
}
