using System.Web.UI.WebControls;

namespace MyWebControls
{
    // DBField and Compare are set in the markup of a filter control: AutoGenWhereText adds
    // " And <DBField> <Compare> <value>" when the control is filled (Compare "=" when not set).

    public class MyTextBox : TextBox
    {
        public string DBField { get; set; }
        public string Compare { get; set; }
    }

    public class MyDropDownList : DropDownList
    {
        public string DBField { get; set; }
        public string Compare { get; set; }
    }
}
