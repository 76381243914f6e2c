namespace EventsManagerStatus.Charts
{
    partial class EventsTypeByClassificationChart
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Dundas.Charting.WinControl.Title title1 = new Dundas.Charting.WinControl.Title();
            this.chart = new Dundas.Charting.WinControl.Chart();

            ((System.ComponentModel.ISupportInitialize)(this.chart)).BeginInit();
            this.SuspendLayout();
            // 
            // chart
            // 
            this.chart.BackColor = System.Drawing.Color.Empty;
            this.chart.BorderLineColor = System.Drawing.Color.Empty;
            this.chart.BorderLineStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid;
            this.chart.BorderSkin.FrameBackColor = System.Drawing.Color.CornflowerBlue;
            this.chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.CornflowerBlue;
            this.chart.BorderSkin.PageColor = System.Drawing.Color.AliceBlue;
            // 
            // Default ChartArea
            // 
            Dundas.Charting.WinControl.ChartArea chartArea1 = new Dundas.Charting.WinControl.ChartArea();
            chartArea1.Area3DStyle.Light = Dundas.Charting.WinControl.LightStyle.Realistic;
            chartArea1.Area3DStyle.XAngle = 39;
            chartArea1.Area3DStyle.YAngle = 28;
            chartArea1.AxisX.MajorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea1.AxisX.MinorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea1.AxisX2.MajorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea1.AxisX2.MinorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea1.AxisY.MajorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea1.AxisY.MinorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea1.AxisY2.MajorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea1.AxisY2.MinorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea1.BackColor = System.Drawing.Color.Transparent;
            chartArea1.BorderColor = System.Drawing.Color.Transparent;
            chartArea1.BorderStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid;
            chartArea1.Name = "Default";
            this.chart.ChartAreas.Add(chartArea1);
            // 
            // chart
            // 
            this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // Default Legend
            // 
            Dundas.Charting.WinControl.Legend legend1 = new Dundas.Charting.WinControl.Legend();
            legend1.Alignment = System.Drawing.StringAlignment.Center;
            legend1.BackColor = System.Drawing.Color.White;
            legend1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(59)))), ((int)(((byte)(105)))));
            legend1.Name = "Default";
            legend1.ShadowOffset = 2;
            this.chart.Legends.Add(legend1);
            this.chart.Location = new System.Drawing.Point(0, 0);
            this.chart.Name = "chart";
            this.chart.Palette = Dundas.Charting.WinControl.ChartColorPalette.None;
            this.chart.PaletteCustomColors = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(64)))), ((int)(((byte)(10))))), 
        System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(180)))), ((int)(((byte)(60))))), 
        System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(140)))), ((int)(((byte)(240))))), 
        System.Drawing.Color.Green, 
        System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191))))), 
        System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(233)))), ((int)(((byte)(216)))))};
            // 
            // Default Series
            // 
            Dundas.Charting.WinControl.Series defaultSeries = new Dundas.Charting.WinControl.Series();
            defaultSeries.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(59)))), ((int)(((byte)(105)))));
            defaultSeries.ChartType = "Pie";
            defaultSeries.CustomAttributes = "LabelStyle=Inside, PieDrawingStyle=Concave";
            defaultSeries.Label = "#PERCENT{P2}";
            defaultSeries.LabelToolTip = "#VALX #VAL{N0}";
            defaultSeries.LegendText = "#VALX";
            defaultSeries.LegendToolTip = "#VALX #VAL{N0}";
            defaultSeries.Name = "Default";
            defaultSeries.ShadowOffset = 2;
            defaultSeries.ShowLabelAsValue = true;
            defaultSeries.ToolTip = "#VALX #VAL{N0}";
            defaultSeries.XValueType = Dundas.Charting.WinControl.ChartValueTypes.String;
            defaultSeries.YValueType = Dundas.Charting.WinControl.ChartValueTypes.Double;
            this.chart.Series.Add(defaultSeries);
            this.chart.Size = new System.Drawing.Size(319, 130);
            this.chart.TabIndex = 47;
            this.chart.Text = "chart";
            // 
            // Title1
            // 
            title1.Name = "Title1";
            this.chart.Titles.Add(title1);
            this.chart.PrePaint += new Dundas.Charting.WinControl.PaintEventHandler(this.chart_PrePaint);
            // 
            // EventsTypeByClassificationChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chart);
            this.Name = "EventsTypeByClassificationChart";
            this.Size = new System.Drawing.Size(319, 130);
            ((System.ComponentModel.ISupportInitialize)(this.chart)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Dundas.Charting.WinControl.Chart chart;

    }
}
