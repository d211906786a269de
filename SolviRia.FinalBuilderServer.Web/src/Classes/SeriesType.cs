/*
 * Declares, inside a nested Metrics namespace, an enum with two values: Date and Title.
 */
using System.Web.UI;
using SolviRia.FinalBuilderServer.Web.amChart.ObjectModel;
using SolviRia.FinalBuilderServer.Web;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    namespace Metrics
    {
        public enum SeriesType
        {
            Date,
            Title,
        }
    }
}
