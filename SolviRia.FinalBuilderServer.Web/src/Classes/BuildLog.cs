/*
 * Declares two enums of build-log filter choices, one nested in a BuildLog namespace, and an
 * interface for toolbar controls that accept attribute settings.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    public enum BuildLogFilter
    {
        None,
        Errors,
        IgnoredErrors,
        Running,
    }

	namespace BuildLog
	{
		public enum RowDataFilter
		{
			Full,
			IgnoredError,
			Error,
			Running,
			Find,
		}
	}

	public interface IToolBarControl
    {
        void SetAttribute(String attributeKey, String attributeValue, bool append);
    }
}
