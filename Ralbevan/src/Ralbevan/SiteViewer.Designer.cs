using System;
using System.Windows.Forms.DataVisualization.Charting;
namespace Ralbevan
{
	public partial class SiteViewer
	{
        private void AddPointFromXml(System.Xml.XmlNode node, bool isChecked)
        {
            
            try
            {
                System.Xml.XmlNode axisXNode = node.SelectSingleNode("Axis_X");
                System.Xml.XmlNode xNumberNode = node.SelectSingleNode("XNumber_Number");
                System.Xml.XmlNode axisYNode;
                System.Xml.XmlNode yNumberNode;
                double axisX = System.Convert.ToDouble(axisXNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                double xNumber = System.Convert.ToDouble(xNumberNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                
                axisYNode = node.SelectSingleNode("Axis_Y");;
                yNumberNode = node.SelectSingleNode("YNumber_Number");
                double axisY = System.Convert.ToDouble(axisYNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                double yNumber = System.Convert.ToDouble(yNumberNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                
                System.Xml.XmlNode entryTimeNode = node.SelectSingleNode("Entry_Time");
                
                if ((axisX == 0.0 && xNumber == 0.0) && (axisY == 0.0 && yNumber == 0.0))
                    return;
                
                this.AddMeasureSeries();
                
                this.chart.Series["Series1"].Points.AddXY(axisX, xNumber);
                int lastIndex = this.chart.Series["Series1"].Points.AddXY(axisY, yNumber);
                this.UpdateMeasurementDisplay(isChecked);
                
                this.OptionOneCheck.Checked = isChecked;
            }
            catch {}
        }
        
		private void ResetZoom()
		{
			while (this.chart.ChartAreas["ChartArea1"].AxisX.ScaleView.IsZoomed) {
				this.chart.ChartAreas["ChartArea1"].AxisX.ScaleView.ZoomReset();
			}
			while (this.chart.ChartAreas["ChartArea1"].AxisY.ScaleView.IsZoomed) {
				this.chart.ChartAreas["ChartArea1"].AxisY.ScaleView.ZoomReset();
			}
			
			switch (this.ViewMode) {
				case 1:
					this.chart.ChartAreas[0].AxisX.Interval = SetCursorXInterval(Math.Abs(chart.ChartAreas["ChartArea1"].AxisX.ScaleView.ViewMaximum - chart.ChartAreas["ChartArea1"].AxisX.ScaleView.ViewMinimum));
					break;
				case 0:
					this.chart.ChartAreas[0].AxisX.Interval = SetCursorXInterval(Math.Abs(chart.ChartAreas["ChartArea1"].AxisX.ScaleView.ViewMaximum - chart.ChartAreas["ChartArea1"].AxisX.ScaleView.ViewMinimum));
					break;
			}
			
			chart.ChartAreas[0].AxisY.Interval = AverageDepth;
			chart.ChartAreas[0].AxisX.Minimum = DefaultMinX;
		}
		private void ApplyZoom()
		{
			if (this.chart.ChartAreas["ChartArea1"].AxisX.ScaleView.IsZoomed
			    || this.chart.ChartAreas["ChartArea1"].AxisY.ScaleView.IsZoomed)
			{
				this.ResetZoom();
				if (ScaleRadioTwo.Checked)
				{
					this.chart.ChartAreas["ChartArea1"].AxisX.ScaleView.Zoom(MinValue, LowerBound);
					this.chart.ChartAreas["ChartArea1"].AxisY.ScaleView.Zoom(MaxValue, UpperBound);
				}
				else
				{
					this.chart.ChartAreas["ChartArea1"].AxisX.ScaleView.Zoom(StepSize, Tolerance);
					if (ViewRadioTwo.Checked){
						this.chart.ChartAreas["ChartArea1"].AxisY.ScaleView.Zoom(Threshold, Ratio);
					}else{
						this.chart.ChartAreas["ChartArea1"].AxisY.ScaleView.Zoom(MaxValue, UpperBound);
					}
				}
			}
		}
		private void SetZoomRange(double minX, double maxX, double minY, double maxY)
		{
		    switch (this.ViewMode)
		    {
		    	case 1:
		    	MinValue = FeetToMeters(minX, 2);
				LowerBound = FeetToMeters(maxX, 2);
				MaxValue = FeetToMeters(minY, 2);
				UpperBound = FeetToMeters(maxY, 2);
				
				StepSize = minX;
				Tolerance = maxX;
				Threshold = minY;
				Ratio = maxY;
				
				this.chart.ChartAreas[0].AxisX.Interval = this.SetCursorXInterval(Math.Abs(StepSize - Tolerance));
			    this.chart.ChartAreas[0].AxisY.Interval = this.SetCursorYInterval(Math.Abs(Threshold - Ratio));
		    	chart.ChartAreas[0].AxisX.Minimum = Math.Round(StepSize, MidpointRounding.AwayFromZero);
		    	chart.ChartAreas[0].AxisX.Minimum = DefaultMinX;
		    	break;
		    	
		    	case 0:
				MinValue = minX;
				LowerBound = maxX;
				MaxValue = minY;
				UpperBound = maxY;
				
				StepSize = MetersToFeet(minX, 2);
				Tolerance = MetersToFeet(maxX, 2);
				Threshold = MetersToFeet(minY, 2);
				Ratio = MetersToFeet(maxY, 2);
				
				this.chart.ChartAreas[0].AxisX.Interval = this.SetCursorXInterval(Math.Abs(MinValue - LowerBound));
		    	this.chart.ChartAreas[0].AxisY.Interval = this.SetCursorYInterval(Math.Abs(MaxValue - UpperBound));
		    	chart.ChartAreas[0].AxisX.Minimum = Math.Round(MinValue, MidpointRounding.AwayFromZero);
		    	break;
		    	
		    	case 2:
		    	case 4:
				MinValue = minX;
				LowerBound = maxX;
				
				StepSize = MetersToFeet(minX, 2);
				Tolerance = MetersToFeet(maxX, 2);
				
				MaxValue = minY;
				UpperBound = maxY;
				
				this.chart.ChartAreas[0].AxisX.Interval = this.SetCursorXInterval(Math.Abs(MinValue - LowerBound));
		    	this.chart.ChartAreas[0].AxisY.Interval = this.SetCursorYInterval(Math.Abs(MaxValue - UpperBound));
		    	chart.ChartAreas[0].AxisX.Minimum = Math.Round(MinValue, MidpointRounding.AwayFromZero);
		    	break;
		    	
		    	case 3:
		    	case 5:
				MinValue = FeetToMeters(minX, 2);
				LowerBound = FeetToMeters(maxX, 2);
				
		    	StepSize = minX;
				Tolerance = maxX;
				
				MaxValue = minY;
				UpperBound = maxY;
				
				this.chart.ChartAreas[0].AxisX.Interval = this.SetCursorXInterval(Math.Abs(StepSize - Tolerance));
		    	this.chart.ChartAreas[0].AxisY.Interval = this.SetCursorYInterval(Math.Abs(Threshold - Ratio));
		    	chart.ChartAreas[0].AxisX.Minimum = Math.Round(StepSize, MidpointRounding.AwayFromZero);
		    	break;
		    }
		}
		
		private void CaptureZoomState()
		{
			double minX, maxX, minY, maxY;
			minX = this.chart.ChartAreas["ChartArea1"].AxisX.ScaleView.ViewMinimum;
			maxX = this.chart.ChartAreas["ChartArea1"].AxisX.ScaleView.ViewMaximum;
			minY = this.chart.ChartAreas["ChartArea1"].AxisY.ScaleView.ViewMinimum;
			maxY = this.chart.ChartAreas["ChartArea1"].AxisY.ScaleView.ViewMaximum;
			
			switch (this.ViewMode)
			{
				case 1:
					this.MinValue = this.FeetToMeters(minX, 2);
					this.LowerBound = this.FeetToMeters(maxX, 2);
					this.MaxValue = this.FeetToMeters(minY, 2);
					this.UpperBound = this.FeetToMeters(maxY, 2);
					
					this.StepSize = minX;
					this.Tolerance = maxX;
					this.Threshold = minY;
					this.Ratio = maxY;
					
					this.chart.ChartAreas[0].AxisX.Interval = this.SetCursorXInterval(Math.Abs(StepSize - Tolerance));
				    this.chart.ChartAreas[0].AxisY.Interval = this.SetCursorYInterval(Math.Abs(Threshold - Ratio));
					this.chart.ChartAreas[0].AxisX.Minimum = Math.Round(StepSize, MidpointRounding.AwayFromZero);
					break;
				
				case 0:
					this.MinValue = minX;
					this.LowerBound = maxX;
					this.MaxValue = minY;
					this.UpperBound = maxY;
					
					this.StepSize = this.MetersToFeet(minX, 2);
					this.Tolerance = this.MetersToFeet(maxX, 2);
					this.Threshold = this.MetersToFeet(minY, 2);
					this.Ratio = this.MetersToFeet(maxY, 2);
					
					this.chart.ChartAreas[0].AxisX.Interval = this.SetCursorXInterval(Math.Abs(MinValue - LowerBound));
				    this.chart.ChartAreas[0].AxisY.Interval = this.SetCursorYInterval(Math.Abs(MaxValue - UpperBound));
					this.chart.ChartAreas[0].AxisX.Minimum = Math.Round(MinValue, MidpointRounding.AwayFromZero);
					break;
				
				case 2:
				case 4:
					this.MinValue = minX;
					this.LowerBound = maxX;
					
					this.StepSize = this.MetersToFeet(minX, 2);
					this.Tolerance = this.MetersToFeet(maxX, 2);
					
					this.MaxValue = minY;
					this.UpperBound = maxY;
					
					this.chart.ChartAreas[0].AxisX.Interval = this.SetCursorXInterval(Math.Abs(MinValue - LowerBound));
				    this.chart.ChartAreas[0].AxisY.Interval = this.SetCursorYInterval(Math.Abs(MaxValue - UpperBound));
					this.chart.ChartAreas[0].AxisX.Minimum = Math.Round(MinValue, MidpointRounding.AwayFromZero);
					break;
					
				case 3:
				case 5:
					this.MinValue = this.FeetToMeters(minX, 2);
					this.LowerBound = this.FeetToMeters(maxX, 2);
					
					this.StepSize = minX;
					this.Tolerance = maxX;
					
					this.MaxValue = minY;
					this.UpperBound = maxY;
					
					this.chart.ChartAreas[0].AxisX.Interval = this.SetCursorXInterval(Math.Abs(StepSize - Tolerance));
				    this.chart.ChartAreas[0].AxisY.Interval = this.SetCursorYInterval(Math.Abs(Threshold - Ratio));
					this.chart.ChartAreas[0].AxisX.Minimum = Math.Round(StepSize, MidpointRounding.AwayFromZero);
					break;
			}
		}
		
		//改变“设置注释”“Details”菜单的可见性
		private void UpdateHitInfo(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.LastHitResult = chart.HitTest(RowHeight, ColumnWidth);
			
			if(LastHitResult.ChartElementType == ChartElementType.Annotation)
			{
				this.statusLabel2.Text = "&Details ->";
				
				this.EditMenuItem.Visible = true;
				this.RenameMenuItem.Visible = true;
				
				this.ShowMenuItem.Visible = false;
				this.RemoveMenuItem.Visible = false;
				this.DuplicateMenuItem.Visible = false;
				this.HelpMenuItem.Visible = false;
				
				this.ChartNote = (Annotation) LastHitResult.Object;
				
				int annotationIndex = this.chart.Annotations.IndexOf(ChartNote.Name);
				
				CalloutAnnotation callout = new CalloutAnnotation();
				callout = (CalloutAnnotation) chart.Annotations[annotationIndex];
				
				this.SearchBox.Text = callout.Text;
			}
			else if(LastHitResult.ChartElementType == ChartElementType.DataPoint)
			{
				this.EditMenuItem.Visible = false;
				this.RenameMenuItem.Visible = false;
				this.ShowMenuItem.Visible = false;
				
				this.RemoveMenuItem.Visible = true;
				this.DuplicateMenuItem.Visible = true;
				this.HelpMenuItem.Visible = true;
				
				this.statusLabel2.Text = "&Details on result";
				
				int index = LastHitResult.PointIndex;
				double xVal = chart.Series[0].Points[index].XValue;
				double[] yVals = chart.Series[0].Points[index].YValues;
				
				this.RenameBox.Width = 150;
				
				string pointText = string.Format("DatatPoint {0}: X = {1}, Y = {2}", index.ToString(),xVal.ToString("F2"),yVals[0].ToString());
				this.RenameBox.Text = pointText; 
			}
			else
			{
				this.EditMenuItem.Visible = false;
				this.RenameMenuItem.Visible = false;
				this.ShowMenuItem.Visible = true;
				
				this.RemoveMenuItem.Visible = false;
				this.DuplicateMenuItem.Visible = false;
				this.HelpMenuItem.Visible = false;
				
				if(this.chart.Titles.Count > 0)
				{
					this.FilterBox.Text = this.chart.Titles[0].Text;
				}
			}
		}
    }    
}
