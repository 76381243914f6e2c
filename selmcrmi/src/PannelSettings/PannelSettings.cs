using System;
using System.Collections.Generic;

namespace selmcrmi.PannelSettings
{
    /// <summary>
    /// The views of the status page (views.xml) and the panels laid out in their grids (pannels.xml).
    /// </summary>
    public class PannelManager
    {
        private const string ViewsFile = "views.xml";
        private const string PannelsFile = "pannels.xml";

        /// <summary>
        /// The view of that name, or null.
        /// </summary>
        public ViewInfo GetViewInfo(string viewName)
        {
            return Store.ReadList<ViewInfo>(ViewsFile).Find(delegate(ViewInfo v) { return v.Name == viewName; });
        }

        public List<PannelInfo> GetPannelInfosForView(int viewId)
        {
            return Store.ReadList<PannelInfo>(PannelsFile).FindAll(delegate(PannelInfo p) { return p.ViewId == viewId; });
        }

        /// <summary>
        /// The panel of that name, or null.
        /// </summary>
        public PannelInfo GetPannelInfo(string name)
        {
            return Store.ReadList<PannelInfo>(PannelsFile).Find(delegate(PannelInfo p) { return p.Name == name; });
        }

        public void UpdatePannelInfo(PannelInfo pannel)
        {
            Store.Replace(PannelsFile, pannel);
        }
    }

    /// <summary>
    /// A view and the size of its grid.
    /// </summary>
    public class ViewInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Cols { get; set; }
        public int Rows { get; set; }
    }

    /// <summary>
    /// A panel (Name = its class in EventsManagerStatus.MonitorPanels), its place in its view's grid
    /// and whether it is expanded (Status "1").
    /// </summary>
    public class PannelInfo : IStored
    {
        public int Id { get; set; }
        public int ViewId { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public int Height { get; set; }
        public int Column { get; set; }
        public int Row { get; set; }
        public int ColumnSpan { get; set; }
        public int RowSpan { get; set; }
    }
}
