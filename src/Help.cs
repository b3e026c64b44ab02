/*
 * Opens the help file at path, with this form as parent, while the form is being constructed.
 */
using System.Windows.Forms;

namespace UpdateTool
{
    public partial class Help : Form
    {
        public Help(string path)
        {
            InitializeComponent();
            System.Windows.Forms.Help.ShowHelp(this, path);
        }
    }
}
