/*
 * Shows vendor report pages in an embedded browser and opens help for them. On load, the first
 * tree node is selected, which raises AfterSelect and navigates the browser; the help file and
 * topic are then read from an XML file in the configured data folder. The help link hands that
 * stored topic to LaunchHelp.
 */
using System;
using CalvaTro;
using System.Windows.Forms;
using CalvaTro.UI;

namespace Reporter
{
    [Page]
    public partial class ReporterPage : PageControl
    {
        private string helpFile;
        private string helpTopicGeneral;

        public ReporterPage()
        {
            InitializeComponent();
        }

        private void ReporterPage_Load(object sender, EventArgs e)
        {
            navReportCenter.SelectedNode = navReportCenter.Nodes[0];
            LoadHelpTopics();
        }

        private void navReportCenter_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Only the first node has its own page; any other node, including Report Center, opens
            // the report center address.
            if (e.Node == navReportCenter.Nodes[0])
            {
                webBrowser.Navigate("http://www.vendor.example/eventsmanager/esmreportpack.htm");
            }
            else
            {
                webBrowser.Navigate("http://www.vendor.example/reportcenter/");
            }
        }

        private void LaunchHelp(string topicId)
        {
            // A topic that parses as a 32-bit integer, such as "1200", opens by topic ID; anything
            // else is passed as a help keyword.
            bool isNumeric = true;
            
            try
            {
                Convert.ToInt32(topicId);
            }
            catch
            {
                isNumeric = false;
            }

            if(isNumeric)
            {
                Help.ShowHelp(this, helpFile, HelpNavigator.TopicId, topicId);
            }
            else
            {
                Help.ShowHelp(this, helpFile, topicId);
            }
        }

        private void LoadHelpTopics()
        {
            selmcrmi.GlobalConfig selmCrmiGlobalConfig = new selmcrmi.GlobalConfig();

            // Get full path and filename of the help topics file
            string strQuickNavFile = selmCrmiGlobalConfig.DataFolder + "\\toolcfg_helpTopics.xml";

            System.Xml.XmlDocument xmlQuickNav = new System.Xml.XmlDocument();

            try
            {
                xmlQuickNav.Load(strQuickNavFile);

                // Both values are child elements of the HelpTopics root; if loading throws, the
                // error is logged and both fields keep their earlier values.
                helpFile = selmCrmiGlobalConfig.HomeFolder + GetHelpTopicValue(xmlQuickNav, "HelpFile");
                helpTopicGeneral = GetHelpTopicValue(xmlQuickNav, "ReportingTopicId");
            }
            catch (Exception ex)
            {
                // Log errors
                GarreNo.LANDETROLog.LogError(ex.Message);
            }
        }

        private string GetHelpTopicValue(System.Xml.XmlDocument xmlDoc, string name)
        {
            System.Xml.XmlNode node;

            node = xmlDoc.SelectSingleNode("/HelpTopics/" + name);
            if (node != null)
            {
                return node.InnerText;
            }

            // A missing element yields an empty string, so helpFile becomes just the home folder.
            return "";
        }

        private void actionHelp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            LaunchHelp(helpTopicGeneral);
        }
    }
}
