/*
 * Defines bit flags that turn horizontal and vertical grid lines on or off for a metric. Since it
 * is a Flags enum, the values combine, so enabling both gives 0x3.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SolviRia.FinalBuilderServer.Web.amChart.ObjectModel;

using SolviRia.FinalBuilderServer.Web;
using SolviRia.FinalBuilderServer.Web.Classes;

namespace SolviRia.FinalBuilderServer.Web.UserControls.Metrics
{
	[Flags()]
	public enum MetricAppearanceOptions
	{
		None = 0x0,
		EnableHorizontalGridLines = 0x1,
		EnableVerticalGridLines = 0x2,
	}
}
