using System.Web.UI.WebControls;

namespace MyWebControls
{
    /// <summary>
    /// Set in the markup of a filter control: AutoGenWhereText adds " And <DBField> <Compare> <value>" when
    /// the control is filled (Compare "=" when not set).
    /// </summary>
    public interface IFilterControl
    {
        string DBField { get; }
        string Compare { get; }
    }

    public class MyTextBox : TextBox, IFilterControl
    {
        public string DBField { get; set; }
        public string Compare { get; set; }
    }

    public class MyDropDownList : DropDownList, IFilterControl
    {
        public string DBField { get; set; }
        public string Compare { get; set; }
    }
}
